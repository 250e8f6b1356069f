/*
 * Keeps a cached copy of a SpriteRenderer's colour so that each channel can be set on its own, and
 * tracks the sprite's sorting order in a public float. Awake binds the renderer, so it must run
 * before the channel or sort properties are used.
 */
using UnityEngine;

public class ControlSprite : MonoBehaviour
{
	public float sortOrder;

	private Color _color;
	public float r
	{
		get { return _color.r; }
		// Each setter writes one channel into the cache and pushes the whole cached colour back.
		// If the renderer's colour was changed elsewhere, call colorUpdate first, or the other
		// channels are overwritten with the older cached values.
		set { _color.r = value; _renderer.color = _color; }
	}
	public float g
	{
		get { return _color.g; }
		set { _color.g = value; _renderer.color = _color; }
	}
	public float b
	{
		get { return _color.b; }
		set { _color.b = value; _renderer.color = _color; }
	}
	public float a
	{
		get { return _color.a; }
		set { _color.a = value; _renderer.color = _color; }
	}

	public float width
	{
		get { return this.GetComponent<SpriteRenderer>().sprite.bounds.size.x * this.gameObject.transform.localScale.x; }
	}
	public float height
	{
		get { return sprite.sprite.bounds.size.y * this.gameObject.transform.localScale.y; }
	}
	public int sortOrderValue
	{
		get { return _renderer.sortingOrder; }
		set
		{
			if ( value != _renderer.sortingOrder )
			{
				sortOrder = value;
				_renderer.sortingOrder = value;
			}
		}
	}

	private SpriteRenderer _renderer;
	public SpriteRenderer sprite
	{
		get { return _renderer; }
		set { _renderer = value; _color = value.color; }
	}

	public void colorUpdate()
	{
		_color = _renderer.color;
	}

	void Awake()
	{
		sprite = this.gameObject.GetComponent<SpriteRenderer>();
		sortOrder = _renderer.sortingOrder;
	}
}
