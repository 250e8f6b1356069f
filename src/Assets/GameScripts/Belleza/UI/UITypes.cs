/// <summary>
/// Enums and string constants for the UI: alert kinds and results, container placement, layout,
/// locale control kinds, neon modes, tap phases, and style class and property keys.
/// </summary>
public enum AlertResult
{
	OK,
	Yes,
	No,
}

public enum AlertType
{
	OK,
	YesNo,
}

public enum UIContainerType
{
	Left,
	Center,
	Bottom,
}

public enum UILayout
{
	TopLeft,
	TopRight,
	/// <summary>
	/// left is an alias of TopLeft, sharing value 0. When two names share a value, Enum.ToString
	/// may return either one, so compare by value.
	/// </summary>
	left = TopLeft, // TopButton's name
}

public enum UIType
{
	Information,
	Alert,
}

public enum LocaleControlType
{
	Label,
	Image,
	/// <summary>
	/// Text aliases Label (value 0) in the same way.
	/// </summary>
	Text = Label, // ControlLocale's name
}

public enum NeonType
{
	Sequence,
	Cross,
	OnOff,
	Custom,
}

public enum TapPhase
{
	BEGIN,
	DOWN_ACTIVATE,
	DOWN_DEACTIVATE,
	MOVE,
	END,
}

public static class StyleClass
{
	public const string InfoButton = "info-button";
	public const string InfoBackground = "info-background-color";
	public const string InfoContentItem = "info-content-item";
	public const string InfoContentTitle = "info-content-title";
	public const string InfoArrowButton = "info-arrow-button";
	public const string InfoContentBackground = "info-content-background-color";
	public const string InfoScrollThumb = "info-scroll-thumb";
	public const string InfoScrollBackground = "info-scroll-background";
	public const string InfoContentFont = "info-content-font";
	public const string Alert = "alert";
	public const string KidCheckerButton = "kid-checker";
	public const string KidCheckerContent = "kid-checker-content";
}

public enum StyleProperty
{
	fontSize,
	fontColor,
	backgroundColor,
	paddingTop,
	paddingBottom,
}
