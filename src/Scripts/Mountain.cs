/*
 * Building whose buildInfo setter stores the info, applies its scale, and gives the child
 * "mountain" a random downward offset, a horizontal flip and a grey tint.
 */
using UnityEngine;

public class Mountain : Building
{
	//override
	public override BuildInfo buildInfo
	{
		get{return _buildInfo;}
		set
		{
			//mountains
			_buildInfo = value;
			
			this.transform.localScale = _buildInfo.scale;
			
			// Integer Random.Range excludes its maximum, so rand is 0 or 1.
			int rand = Random.Range(0, 2);
			Transform mountainTrans = transform.FindChild("mountain");
			//randomize up and down
			mountainTrans.localPosition = new Vector3(0.0f, Random.Range(0.0f,-15.0f * _buildInfo.scale.y));
			mountainTrans.localScale = new Vector3(rand == 0 ? 1 : -1, 1);
			
			ControlSprite spriteControl = mountainTrans.GetComponent<ControlSprite>();
			float rgb = Random.Range(0.9f, 1.0f);
			spriteControl.r = rgb;
			spriteControl.g = rgb;
			spriteControl.b = rgb;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
	}
	public override void Destroy()
	{
		_buildInfo = null;
		base.Destroy();
	}

	void Awake()
	{
		Initialize();
	}


	void OnDestroy()
	{
		Destroy();
	}
}
