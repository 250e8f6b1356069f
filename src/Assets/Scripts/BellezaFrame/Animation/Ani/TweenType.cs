/*
 * Maps string names to tween settings. getType and getEase convert names into the nested Type and
 * Ease enums, and getEasing picks an IEasing from an ease name plus an in/out variant name.
 * getInOutLabels lists the variant names each ease supports, getInOutValues gives their indices,
 * and getInOutIndex finds a name's index, so the three stay aligned position by position. Matching
 * is exact and case-sensitive; unrecognised input yields index 0, Type.To, Ease.Linear or a null
 * easing rather than an error.
 */
using UnityEngine;

public class TweenType {

	public enum Type {
		To, Repeat, Reverse, Delay, Scale, Slice, Bezier
	}

	/// <summary>
	/// getEase relies on these member names through ToString, whereas the other methods repeat the
	/// same names as string literals.
	/// </summary>
	public enum Ease{
		Linear, Back, Bounce, Circ, Cubicular, Elastic, Exponential, Quadratic, Quartic, Quintic, Sine
	}


	/// <summary>
	/// Gives the index of inOut within getInOutLabels(ease). For example, ("Back", "EaseOutWith")
	/// is 4 and ("Quadratic", "EaseIn") is 1. Linear gives 0 whatever inOut is, and an unmatched or
	/// null inOut also gives 0, indistinguishable from EaseOut.
	/// </summary>
	public static int getInOutIndex(string ease, string inOut){
		int result = 0;
		switch(ease){
		case "Linear":
			result = 0;
			break;
		case "Back":
		case "Elastic":
			switch(inOut){
				case "EaseOut": result = 0; break;
				case "EaseIn": result = 1; break;
				case "EaseInOut": result = 2; break;
				case "EaseOutIn": result = 3; break;
				// Indices 4 to 7 are reachable only for Back and Elastic; the default branch below
				// ignores With names.
				case "EaseOutWith": result = 4; break;
				case "EaseInWith": result = 5; break;
				case "EaseInOutWith": result = 6; break;
				case "EaseOuInWith": result = 7; break;
			}
			break;
		default:
			switch(inOut){
			case "EaseOut": result = 0; break;
			case "EaseIn": result = 1; break;
			case "EaseInOut": result = 2; break;
			case "EaseOutIn": result = 3; break;
			}
			break;

		}

		return result;
	}

	public static string[] getInOutLabels(string ease){
		string[] result;
		switch (ease) {
		case "Linear":
			// Linear's single "None" entry is for display only, since getEasing never reads inOut
			// for Linear.
			result =  new string[1] {"None"};
			break;
		case "Back":
		case "Elastic":
			result =  new string[8] {"EaseOut", "EaseIn", "EaseInOut", "EaseOutIn", "EaseOutWith", "EaseInWith", "EaseInOutWith", "EaseOuInWith"};
			break;
		// Covers the other eight eases and also any unknown or null ease name.
		default:
			result = new string[4] {"EaseOut", "EaseIn", "EaseInOut", "EaseOutIn"};
			break;
		}
		return result;
	}

	/// <summary>
	/// Each value equals its position, so an index chosen here can be used directly against
	/// getInOutLabels.
	/// </summary>
	public static int[] getInOutValues(string ease){
		int[] result = null ;
		switch (ease) {
		case "Linear":
			result = new int[1] {0};
			break;
		case "Back":
		case "Elastic":
			result =  new int[8] {0, 1, 2, 3, 4, 5, 6, 7};
			break;
		default:
			result =  new int[4] {0, 1, 2, 3};
			break;
		}
		return result;
	}

	/// <summary>
	/// No match, including null, leaves the initial Type.To.
	/// </summary>
	public static Type getType(string typeStr){
		Type result = Type.To;
		switch(typeStr){
		case "To":
			result = Type.To;
			break;
		case "Repeat":
			result = Type.Repeat;
			break;
		case "Reverse":
			result = Type.Reverse;
			break;
		case "Delay":
			result = Type.Delay;
			break;
		case "Scale":
			result = Type.Scale;
			break;
		case "Slice":
			result = Type.Slice;
			break;
		case "Bezier":
			result = Type.Bezier;
			break;
		}
		return result;
	}

	/// <summary>
	/// Compares against each member's name in turn; an unknown string returns Linear, the same as
	/// "Linear".
	/// </summary>
	public static Ease getEase(string easeStr){
		Ease result = Ease.Linear;
		if(Ease.Linear.ToString() == easeStr) 
		{
			result = Ease.Linear;
		}else if(Ease.Back.ToString() == easeStr){
			result = Ease.Back;
		}else if(Ease.Bounce.ToString() == easeStr){
			result = Ease.Bounce;
		}else if(Ease.Circ.ToString() == easeStr){
			result = Ease.Circ;
		}else if(Ease.Cubicular.ToString() == easeStr){
			result = Ease.Cubicular;
		}else if(Ease.Elastic.ToString() == easeStr){
			result = Ease.Elastic;
		}else if(Ease.Exponential.ToString() == easeStr){
			result = Ease.Exponential;
		}else if(Ease.Quadratic.ToString() == easeStr){
			result = Ease.Quadratic;
		}else if(Ease.Quartic.ToString() == easeStr){
			result = Ease.Quartic;
		}else if(Ease.Quintic.ToString() == easeStr){
			result = Ease.Quintic;
		}else if(Ease.Sine.ToString() == easeStr){
			result = Ease.Sine;
		}
		return result;
	}
	
	/// <summary>
	/// Returns null when ease isn't listed, or when a non-Linear ease gets an inOut it doesn't
	/// support, including the default null, as in getEasing("Bounce") or getEasing("Sine",
	/// "EaseInWith"). power feeds only the Back and Elastic With variants, and period only
	/// Elastic's.
	/// </summary>
	public static IEasing getEasing(string ease, string inOut=null, float power=0, float period=0){
		IEasing result = null;
		switch (ease) {
		case "Linear":
			result = Linear.linear;
			break;
		case "Back":
			switch(inOut){
				case "EaseIn":  result = Back.easeIn;  break;
				case "EaseOut": result = Back.easeOut; break;
				case "EaseInOut": result = Back.easeInOut; break;
				case "EaseOutIn": result = Back.easeOutIn; break;
				case "EaseOutWith": result = Back.easeOutWith(power); break;
				case "EaseInWith": result = Back.easeInWith(power); break;
				case "EaseInOutWith": result = Back.easeInOutWith(power); break;
				case "EaseOuInWith": result = Back.easeOutInWith(power); break;

			}
			break;
		case "Bounce":
			switch(inOut){
			case "EaseIn":  result = Bounce.easeIn;  break;
			case "EaseOut": result = Bounce.easeOut; break;
			case "EaseInOut": result = Bounce.easeInOut; break;
			case "EaseOutIn": result = Bounce.easeOutIn; break;
			}
			break;
		case "Circ":
			switch(inOut){
			case "EaseIn":  result = Circ.easeIn;  break;
			case "EaseOut": result = Circ.easeOut; break;
			case "EaseInOut": result = Circ.easeInOut; break;
			case "EaseOutIn": result = Circ.easeOutIn; break;
			}
			break;
		// Case labels follow the Ease names, while the easing classes use shorter names (Cubic,
		// Expo, Quad, Quart, Quint).
		case "Cubicular":
			switch(inOut){
			case "EaseIn":  result = Cubic.easeIn;  break;
			case "EaseOut": result = Cubic.easeOut; break;
			case "EaseInOut": result = Cubic.easeInOut; break;
			case "EaseOutIn": result = Cubic.easeOutIn; break;
			}
			break;
		case "Elastic":
			switch(inOut){
			case "EaseIn":  result = Elastic.easeIn;  break;
			case "EaseOut": result = Elastic.easeOut; break;
			case "EaseInOut": result = Elastic.easeInOut; break;
			case "EaseOutIn": result = Elastic.easeOutIn; break;
			// The zero defaults pass straight through when power or period are not given.
			case "EaseOutWith": result = Elastic.easeOutWith(power, period); break;
			case "EaseInWith": result = Elastic.easeInWith(power, period); break;
			case "EaseInOutWith": result = Elastic.easeInOutWith(power, period); break;
			case "EaseOuInWith": result = Elastic.easeOutInWith(power, period); break;
				
			}
			break;
		case "Exponential":
			switch(inOut){
			case "EaseIn":  result = Expo.easeIn;  break;
			case "EaseOut": result = Expo.easeOut; break;
			case "EaseInOut": result = Expo.easeInOut; break;
			case "EaseOutIn": result = Expo.easeOutIn; break;
			}
			break;
		case "Quadratic":
			switch(inOut){
			case "EaseIn":  result = Quad.easeIn;  break;
			case "EaseOut": result = Quad.easeOut; break;
			case "EaseInOut": result = Quad.easeInOut; break;
			case "EaseOutIn": result = Quad.easeOutIn; break;
			}
			break;
		case "Quartic":
			switch(inOut){
			case "EaseIn":  result = Quart.easeIn;  break;
			case "EaseOut": result = Quart.easeOut; break;
			case "EaseInOut": result = Quart.easeInOut; break;
			case "EaseOutIn": result = Quart.easeOutIn; break;
			}
			break;
		case "Quintic":
			switch(inOut){
			case "EaseIn":  result = Quint.easeIn;  break;
			case "EaseOut": result = Quint.easeOut; break;
			case "EaseInOut": result = Quint.easeInOut; break;
			case "EaseOutIn": result = Quint.easeOutIn; break;
			}
			break;
		case "Sine":
			switch(inOut){
			case "EaseIn":  result = Sine.easeIn;  break;
			case "EaseOut": result = Sine.easeOut; break;
			case "EaseInOut": result = Sine.easeInOut; break;
			case "EaseOutIn": result = Sine.easeOutIn; break;
			}
			break;
		}
		return result;
	}
}
