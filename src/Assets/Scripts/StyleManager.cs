/*
 * Holds a fixed table of UI styles keyed by class name, each mapping StyleProperty values to a
 * colour or padding number built once in the constructor. Callers read single values through
 * getStyle and cast the returned object themselves: padding entries are floats and colour entries
 * are UnityEngine.Color.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StyleManager : Single<StyleManager>
{
	/// <summary>
	/// Outer key is the style class name and the inner key is the property; each class lists only
	/// the properties it sets.
	/// </summary>
	Dictionary<string, Dictionary<StyleProperty, object>> _styleDic;

	/// <summary>
	/// Colour channels are written as 0–255 values divided by 255 to fit Color's 0..1 range; for
	/// example 204f/255f is 0.8. Several classes repeat the same colour values.
	/// </summary>
	public StyleManager() {
		// INFO
		_styleDic = new Dictionary<string, Dictionary<StyleProperty, object>> {
			{
				"info-content-title",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.fontColor, new Color(134f/255f, 124f/255f, 79f/255f)},
					{StyleProperty.backgroundColor, new Color(1f, 204f/255f, 0f)},
				}
			},
			{
				"info-content-item",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.paddingTop, 20f},
					{StyleProperty.paddingBottom, 20f},
					{StyleProperty.fontColor, new Color(134f/255f, 124f/255f, 79f/255f)},
				}
			},
			{
				"info-button",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.fontColor, new Color(1, 1, 1)},
					{StyleProperty.backgroundColor, new Color(248f/255f, 146f/255f, 52f/255f)},
				}
			},

			{
				"info-arrow-button",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.backgroundColor, new Color(1f, 1f, 1f)},
				}
			},

			{
				"info-background-color",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.backgroundColor, new Color(199f/255f, 234f/255f, 233f/255f)},
				}
			},
			{
				"info-content-background-color",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.backgroundColor, new Color(1, 1, 1)},
				}
			},

			{
				"info-scroll-thumb",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.backgroundColor, new Color(1f, 204f/255f, 0f)},
				}
			},
			{
				"info-scroll-background",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.backgroundColor, new Color(236f/255f, 231f/255f, 201f/255f)},
				}
			},

			{
				"alert",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.fontColor, new Color(134f/255f, 124f/255f, 79f/255f)},
					{StyleProperty.backgroundColor, new Color(236f/255f, 231f/255f, 201f/255f)},
				}
			},

			{
				"kid-checker",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.fontColor, new Color(134f/255f, 124f/255f, 79f/255f)},
					{StyleProperty.backgroundColor, new Color(1f, 204f/255f, 0f)},
				}
			},
			{
				"kid-checker-content",
				new Dictionary<StyleProperty, object> {
					{StyleProperty.backgroundColor, new Color(1, 1, 1)},
				}
			},
		};
	}

	/// <summary>
	/// Uses the Dictionary indexer twice, so an unknown class name, or a property that class does
	/// not list, throws KeyNotFoundException rather than returning a default. For example, asking
	/// "info-arrow-button" for fontColor throws.
	/// </summary>
	public object getStyle(string className, StyleProperty propertyName) {
		return _styleDic[className][propertyName];
	}
}
