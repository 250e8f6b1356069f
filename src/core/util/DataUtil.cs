/*
 * Collection helpers and a day counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DataUtil{
	public DataUtil(){
	}

	public static T[] getArrayFromCollection<T>(ICollection<T> list){
		T[] array = new T[list.Count];
		// The array is sized from Count, so CopyTo fills it exactly.
		list.CopyTo(array,0);

		return array;
	}

	public static List<String> convertListToString(List<object> inputList){
		return inputList.ConvertAll(new Converter<object,string>(converterString));
	}

	public static string converterString(object input){
		// A null element throws here.
		return input.ToString();
	}

	public static List<T> copy<T>(ICollection<T> list){
		return new List<T>(getArrayFromCollection<T>(list));
	}

	/// <summary>
	/// The result counts partial days as one. Example: if the end falls 0.5 days from now, the
	/// result is floor(0.5)+1 = 1; if the end was 0.5 days ago, it is floor(-0.5)+1 = 0.
	/// </summary>
	public static int getLeftDays(DateTime startDate,int period){
		DateTime endDate = startDate.AddDays(period);
		DateTime now = DateTime.Now;

		TimeSpan span = endDate - now;
		return (int)Math.Floor(span.TotalDays) + 1;
	}
}
