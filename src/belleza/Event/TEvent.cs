/*
 * Static event registries keyed by an event value, in three forms for listeners that take zero,
 * one or two arguments. Each closed generic type has its own static dictionary, so
 * TEvent<BellezaEvent> and TEvent<BellezaAniEvent, string, string> never share listeners. add
 * combines delegates into a multicast chain, remove strips one and drops the key when the chain
 * becomes empty, and execute calls the chain synchronously.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// ゲーム内イベント処理辞書
/// TEvent.add(Type, Listener);
/// でイベント登録が出来る
/// 登録の削除は
/// TEvent.remove(Type, Listener)
/// でイベント削除を行い、
/// 不必要になったらイベントを登録からremoveすること
/// </summary>
public class Listeners {
}

public static class TEvent<Type>{
	static Dictionary<Type, Delegate> dic = new Dictionary<Type, Delegate>();
	
	public static void add(Type type, Listener method){
		lock(dic){
			if(!dic.ContainsKey(type))
				dic.Add(type, null);
			// Adding the same method twice registers it twice, and it then runs twice per execute.
			dic[type] = (Listener)Delegate.Combine((Listener)dic[type], method);
		}
	}
	
	public static void remove(Type type, Listener method){
		lock(dic){
			if(dic.ContainsKey(type)){
				// Removing a method that was never added leaves the chain unchanged.
				dic[type] = (Listener)Delegate.Remove((Listener)dic[type], method);
				if(dic[type] == null)
					dic.Remove(type);
			}
		}
	}
	
	public static void execute(Type eventType){
		Delegate del;
		
		// An event type with no listeners is ignored.
		if(dic.TryGetValue(eventType, out del)){
			Listener callback = (Listener)del;
			if(callback != null)
				callback();
		}
	}
}

public static class TEvent<Type, Arg0>{
	static Dictionary<Type, Delegate> dic = new Dictionary<Type, Delegate>();
	
	public static void add(Type type, Listener<Arg0> method){
		lock(dic){
			if(!dic.ContainsKey(type))
				dic.Add(type, null);
			dic[type] = (Listener<Arg0>)Delegate.Combine((Listener<Arg0>)dic[type], method);
		}
	}
	
	public static void remove(Type type, Listener<Arg0> method){
		lock(dic){
			if(dic.ContainsKey(type)){
				dic[type] = (Listener<Arg0>)Delegate.Remove((Listener<Arg0>)dic[type], method);
				if(dic[type] == null)
					dic.Remove(type);
			}
		}
	}
	
	/// <summary>
	/// Every listener receives the same argument, in registration order.
	/// </summary>
	public static void execute(Type type, Arg0 argument){
		Delegate del;
		
		if(dic.TryGetValue(type, out del)){
			Listener<Arg0> callback = (Listener<Arg0>)del;
			if(callback != null)
				callback(argument);
		}
	}
}

public static class TEvent<Type, Arg0, Arg1>{
	static Dictionary<Type, Delegate> dic = new Dictionary<Type, Delegate>();
	
	public static void add(Type type, Listener<Arg0, Arg1> method){
		lock(dic){
			if(!dic.ContainsKey(type))
				dic.Add(type, null);
			dic[type] = (Listener<Arg0, Arg1>)Delegate.Combine((Listener<Arg0, Arg1>)dic[type], method);
		}
	}
	
	public static void remove(Type type, Listener<Arg0, Arg1> method){
		lock(dic){
			if(dic.ContainsKey(type)){
				dic[type] = (Listener<Arg0, Arg1>)Delegate.Remove((Listener<Arg0, Arg1>)dic[type], method);
				if(dic[type] == null)
					dic.Remove(type);
			}
		}
	}
	
	/// <summary>
	/// AniManager.finish uses this form to report a completed target and condition.
	/// </summary>
	public static void execute(Type type, Arg0 arg0, Arg1 arg1){
		Delegate del;
		
		if(dic.TryGetValue(type, out del)){
			Listener<Arg0, Arg1> callback = (Listener<Arg0, Arg1>)del;
			if(callback != null)
				callback(arg0, arg1);
		}
	}
}
