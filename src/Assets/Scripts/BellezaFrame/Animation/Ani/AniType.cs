/*
 * Turns string names into animation settings. getType and getEase parse names into the nested
 * enums. getInOutLabels, getInOutValues and getInOutIndex describe which in/out variants each ease
 * offers and where a given variant sits in that list. getEasing combines an ease name and a
 * variant name into an IEasing taken from the easing classes, passing power and period only to the
 * Back and Elastic "With" variants. The three in/out helpers agree by position, so labels[i],
 * values[i] and getInOutIndex(ease, labels[i]) line up. Every lookup is an exact, case-sensitive
 * string match, and unmatched names fall back to 0, To, Linear or null instead of throwing.
 */
using UnityEngine;

/// <summary>
/// Holds only static lookups and nested enums, so nothing needs to be instantiated.
/// </summary>
public class AniType {
	
		/// <summary>
		/// getType matches these member names as literal strings, so a new member also needs a new
		/// case there.
		/// </summary>
		public enum Type {
			To, Repeat, Reverse, Delay, Scale, Slice, Bezier
		}
	
		/// <summary>
		/// getEase finds members through ToString, so renaming one changes the accepted string,
		/// while getEasing and the in/out helpers switch on hard-coded literals and must be kept in
		/// step by hand.
		/// </summary>
		public enum Ease {
			Linear,
			Back,
			Bounce,
			Circ,
			Cubicular,
			Elastic,
			Exponential,
			Quadratic,
			Quartic,
			Quintic,
			Sine
		}
		
		/// <summary>
		/// Returns the position of inOut inside getInOutLabels(ease). Back and Elastic accept eight
		/// names and other eases four. An unknown or null inOut, or a With name given to a
		/// four-name ease, yields 0, the same as EaseOut. For example ("Elastic", "EaseInOutWith")
		/// gives 6, while ("Sine", "EaseInOutWith") gives 0.
		/// </summary>
		public static int getInOutIndex(string ease, string inOut) {
				int i = 0;
				switch (ease) {
				// Linear ignores inOut; its single slot 0 matches the lone "None" label.
				case "Linear":
					i = 0;
					break;
				case "Back":
				case "Elastic":
					switch (inOut) {
					case "EaseOut":
						i = 0;
						break;
					case "EaseIn":
						i = 1;
						break;
					case "EaseInOut":
						i = 2;
						break;
					case "EaseOutIn":
						i = 3;
						break;
					// Slots 4 to 7 exist only for Back and Elastic, matching their eight-entry
					// label list; "EaseOuInWith" must be spelled identically in every method here
					// for the lookups to meet.
					case "EaseOutWith":
						i = 4;
						break;
					case "EaseInWith":
						i = 5;
						break;
					case "EaseInOutWith":
						i = 6;
						break;
					case "EaseOuInWith":
						i = 7;
						break;
					}
					break;
				default:
					switch (inOut) {
					case "EaseOut":
						i = 0;
						break;
					case "EaseIn":
						i = 1;
						break;
					case "EaseInOut":
						i = 2;
						break;
					case "EaseOutIn":
						i = 3;
						break;
					}
					break;
				}
				return i;
		}
		
		/// <summary>
		/// Builds a new array on each call, so a caller may modify it freely. An unknown or null
		/// ease falls into the default four-name list.
		/// </summary>
		public static string[] getInOutLabels(string ease) {
				string[] array;
				switch (ease) {
				case "Linear":
					array = new string[] {
						"None"
					};
					break;
				case "Back":
				case "Elastic":
					array = new string[] {
						"EaseOut",
						"EaseIn",
						"EaseInOut",
						"EaseOutIn",
						"EaseOutWith",
						"EaseInWith",
						"EaseInOutWith",
						"EaseOuInWith"
					};
					break;
				default:
					array = new string[] {
						"EaseOut",
						"EaseIn",
						"EaseInOut",
						"EaseOutIn"
					};
					break;
				}
				return array;
		}
		
		public static int[] getInOutValues(string ease) {
				int[] array = null;
				switch (ease) {
				case "Linear":
					// A new int[1] is zero-filled by the language, so Linear returns {0}; in every
					// branch each value equals its position.
					array = new int[1];
					break;
				case "Back":
				case "Elastic":
					array = new int[] {
						0,
						1,
						2,
						3,
						4,
						5,
						6,
						7
					};
					break;
				default:
					array = new int[] {
						0,
						1,
						2,
						3
					};
					break;
				}
				return array;
		}
		
		/// <summary>
		/// Both an unmatched string and null leave the initial Type.To, so they can't be told apart
		/// from an explicit "To".
		/// </summary>
		public static Type getType(string typeStr)
		{
				Type result = Type.To;
				switch (typeStr) {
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
		/// Tests each member's name in declaration order; with no match, including different letter
		/// case such as "sine", the result stays Linear.
		/// </summary>
		public static Ease getEase(string easeStr)
		{
				Ease result = Ease.Linear;
				if (Ease.Linear.ToString() == easeStr) {
					result = Ease.Linear;
				} else if (Ease.Back.ToString() == easeStr) {
					result = Ease.Back;
				} else if (Ease.Bounce.ToString() == easeStr) {
					result = Ease.Bounce;
				} else if (Ease.Circ.ToString() == easeStr) {
					result = Ease.Circ;
				} else if (Ease.Cubicular.ToString() == easeStr) {
					result = Ease.Cubicular;
				} else if (Ease.Elastic.ToString() == easeStr) {
					result = Ease.Elastic;
				} else if (Ease.Exponential.ToString() == easeStr) {
					result = Ease.Exponential;
				} else if (Ease.Quadratic.ToString() == easeStr) {
					result = Ease.Quadratic;
				} else if (Ease.Quartic.ToString() == easeStr) {
					result = Ease.Quartic;
				} else if (Ease.Quintic.ToString() == easeStr) {
					result = Ease.Quintic;
				} else if (Ease.Sine.ToString() == easeStr) {
					result = Ease.Sine;
				}
				return result;
		}
		
		/// <summary>
		/// Returns null when the ease name is unknown, or when a non-Linear ease gets an inOut it
		/// lacks, including the default null. For example, getEasing("Sine") returns null. Linear
		/// ignores every other argument.
		/// </summary>
		public static IEasing getEasing(string ease, string inOut = null, float power = 0, float period = 0) {
				IEasing result = null;
				switch (ease) {
				case "Linear":
					result = Linear.linear;
					break;
				case "Back":
					switch (inOut) {
					case "EaseIn":
						result = Back.easeIn;
						break;
					case "EaseOut":
						result = Back.easeOut;
						break;
					case "EaseInOut":
						result = Back.easeInOut;
						break;
					case "EaseOutIn":
						result = Back.easeOutIn;
						break;
					case "EaseOutWith":
						// power reaches only these Back With branches; period is never used for
						// Back.
						result = Back.easeOutWith(power);
						break;
					case "EaseInWith":
						result = Back.easeInWith(power);
						break;
					case "EaseInOutWith":
						result = Back.easeInOutWith(power);
						break;
					case "EaseOuInWith":
						result = Back.easeOutInWith(power);
						break;
					}
					break;
				case "Bounce":
					switch (inOut) {
					case "EaseIn":
						result = Bounce.easeIn;
						break;
					case "EaseOut":
						result = Bounce.easeOut;
						break;
					case "EaseInOut":
						result = Bounce.easeInOut;
						break;
					case "EaseOutIn":
						result = Bounce.easeOutIn;
						break;
					}
					break;
				case "Circ":
					switch (inOut) {
					case "EaseIn":
						result = Circ.easeIn;
						break;
					case "EaseOut":
						result = Circ.easeOut;
						break;
					case "EaseInOut":
						result = Circ.easeInOut;
						break;
					case "EaseOutIn":
						result = Circ.easeOutIn;
						break;
					}
					break;
				// The case labels use the Ease names, but the easing classes are shorter:
				// Cubicular uses Cubic, Exponential uses Expo, Quadratic uses Quad, Quartic uses
				// Quart and Quintic uses Quint.
				case "Cubicular":
					switch (inOut) {
					case "EaseIn":
						result = Cubic.easeIn;
						break;
					case "EaseOut":
						result = Cubic.easeOut;
						break;
					case "EaseInOut":
						result = Cubic.easeInOut;
						break;
					case "EaseOutIn":
						result = Cubic.easeOutIn;
						break;
					}
					break;
				case "Elastic":
					switch (inOut) {
					case "EaseIn":
						result = Elastic.easeIn;
						break;
					case "EaseOut":
						result = Elastic.easeOut;
						break;
					case "EaseInOut":
						result = Elastic.easeInOut;
						break;
					case "EaseOutIn":
						result = Elastic.easeOutIn;
						break;
					case "EaseOutWith":
						// Elastic's With variants take both power and period; when the caller
						// omits them, the zero defaults are passed straight through.
						result = Elastic.easeOutWith(power, period);
						break;
					case "EaseInWith":
						result = Elastic.easeInWith(power, period);
						break;
					case "EaseInOutWith":
						result = Elastic.easeInOutWith(power, period);
						break;
					case "EaseOuInWith":
						result = Elastic.easeOutInWith(power, period);
						break;
					}
					break;
				case "Exponential":
					switch (inOut) {
					case "EaseIn":
						result = Expo.easeIn;
						break;
					case "EaseOut":
						result = Expo.easeOut;
						break;
					case "EaseInOut":
						result = Expo.easeInOut;
						break;
					case "EaseOutIn":
						result = Expo.easeOutIn;
						break;
					}
					break;
				case "Quadratic":
					switch (inOut) {
					case "EaseIn":
						result = Quad.easeIn;
						break;
					case "EaseOut":
						result = Quad.easeOut;
						break;
					case "EaseInOut":
						result = Quad.easeInOut;
						break;
					case "EaseOutIn":
						result = Quad.easeOutIn;
						break;
					}
					break;
				case "Quartic":
					switch (inOut) {
					case "EaseIn":
						result = Quart.easeIn;
						break;
					case "EaseOut":
						result = Quart.easeOut;
						break;
					case "EaseInOut":
						result = Quart.easeInOut;
						break;
					case "EaseOutIn":
						result = Quart.easeOutIn;
						break;
					}
					break;
				case "Quintic":
					switch (inOut) {
					case "EaseIn":
						result = Quint.easeIn;
						break;
					case "EaseOut":
						result = Quint.easeOut;
						break;
					case "EaseInOut":
						result = Quint.easeInOut;
						break;
					case "EaseOutIn":
						result = Quint.easeOutIn;
						break;
					}
					break;
				case "Sine":
					switch (inOut) {
					case "EaseIn":
						result = Sine.easeIn;
						break;
					case "EaseOut":
						result = Sine.easeOut;
						break;
					case "EaseInOut":
						result = Sine.easeInOut;
						break;
					case "EaseOutIn":
						result = Sine.easeOutIn;
						break;
					}
					break;
				}
				// Still null when neither switch matched, so callers must check before use.
				return result;
		}

}
