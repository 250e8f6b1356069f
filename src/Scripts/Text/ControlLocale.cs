/*
 * Fills a UILabel, or attaches a locale image under this object, from the locale manager's tables.
 * Awake picks text or image by controllerType. It runs that path at once if the locale is ready,
 * and otherwise subscribes to the locale-ready event. Each create method unsubscribes itself and
 * sets _initialized. Until then, newTextID and newText only record the id or the forced text for
 * createText to use later.
 */
using UnityEngine;

public class ControlLocale : MonoBehaviour
{
	public string languageID;
	public LocaleControlType controllerType;
	public bool singleLine;
	
	private bool _initialized;
	
	private GameObject _languageGameObject;

	/// <summary>
	/// Non-empty forced text takes precedence over any dictionary lookup in createText, and an
	/// empty value means no text is forced.
	/// </summary>
	private string forceSetText = string.Empty;

	public ControlLocale (){}

	protected virtual void initialize()
	{
		if ( controllerType == LocaleControlType.Text )
		{
			if ( LocaleManager.ready )
			{
				createText();
			}
			else
			{
				TEvent<BellezaEvent>.add(BellezaEvent.LOCALE_READY, createText);
			}
		}
		else
		{
			if ( LocaleManager.ready )
			{
				createImage();
			}
			else
			{
				TEvent<BellezaEvent>.add(BellezaEvent.LOCALE_READY, createImage);
			}
		}
	}

	public virtual void Destory()
	{
		languageID = null;
	}
	public void newTextID( string langaugeID )
	{
		if ( _initialized == true )
		{
			UILabel label = GetComponent<UILabel>();
			this.languageID = langaugeID;
			if ( languageID != null && LocaleManager.dictionary.ContainsKey(languageID) )
			{
				if ( singleLine == false )
				{
					label.text = LocaleManager.dictionary[languageID];
				}
				else
				{
					// With singleLine set, newlines are stripped, so Line1\nLine2 becomes
					// Line1Line2.
					label.text = LocaleManager.dictionary[languageID].Replace("\n", string.Empty);
				}
			}
		}
		else
		{
			this.languageID = langaugeID;
		}
	}

	public void newText( string text )
	{
		if ( _initialized == true )
		{
			UILabel label = GetComponent<UILabel>();
			if ( singleLine == false )
			{
				label.text = text;
			}
			else
			{
				label.text = text.Replace("\n", string.Empty);
			}
		}
		else
		{
			languageID = null;
			forceSetText = text;
		}
	}

	public void createText()
	{
		TEvent<BellezaEvent>.remove(BellezaEvent.LOCALE_READY, createText);

		// When no languageID is set, the GameObject's name becomes the lookup key.
		string id = languageID == null || languageID == string.Empty ? name : languageID;
		
		UILabel label = GetComponent<UILabel>();
		// If the key is absent and no text was forced, the label is set to the empty string.
		if ( forceSetText == string.Empty && LocaleManager.dictionary.ContainsKey(id) )
		{
			if ( singleLine == false )
			{
				label.text = LocaleManager.dictionary[id];
			}
			else
			{
				label.text = LocaleManager.dictionary[id].Replace("\n", string.Empty);
			}
		}
		else
		{
			label.text = forceSetText;
		}
		
		setFont(label);
		_initialized = true;
	}

	public void createImage()
	{
		TEvent<BellezaEvent>.remove(BellezaEvent.LOCALE_READY, createImage);

		string id = languageID == null || languageID == string.Empty ? name : languageID;
		
		// The _languageGameObject check stops a repeated call from attaching a second image.
		if ( LocaleManager.imageDic.ContainsKey(id) && _languageGameObject == null )
		{
			_languageGameObject = LocaleManager.getImageInstance( id );
			if ( _languageGameObject != null )
			{
				_languageGameObject.transform.parent = transform;
				Transform trans = _languageGameObject.transform;
				trans.localScale = Vector3.one;
				trans.localEulerAngles = Vector3.zero;
				trans.localPosition = Vector3.zero;
			}
		}
		
		_initialized = true;
	}

	private void setFont( UILabel label )
	{
		UIFont ambigiousFont = LocaleManager.of.font;
		
		// A dynamic font is assigned to ambigiousFont and any other font to bitmapFont. In both
		// cases it is assigned only when it differs.
		if ( ambigiousFont.isDynamic )
		{
			if ( label.ambigiousFont != ambigiousFont )
			{
				label.ambigiousFont = ambigiousFont;
			}
		}
		else if ( label.bitmapFont != ambigiousFont )
		{
			label.bitmapFont = ambigiousFont;
		}
	}
	
	void Awake()
	{
		initialize();
	}
}
