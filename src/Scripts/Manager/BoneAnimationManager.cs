/*
 * Keeps a registry of BoneAnimationPlayer components keyed by string id. Each one is added to the
 * shared DataObject on regist and removed from it on unregist.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmoothMoves;

public class BoneAnimationManager : Single<BoneAnimationManager>
{
	private Dictionary<string, BoneAnimationPlayer> _boneDic = new Dictionary<string, BoneAnimationPlayer>();

	protected override void initialize()
	{
	}

	public void regist( string id, BoneAnimation boneBody, List<BoneAnimation> boneFacials = null, BoneAnimation boneEffect = null )
	{
		BoneAnimationPlayer bap = DataObject.of.add<BoneAnimationPlayer>();
		bap.boneBody = boneBody;
		bap.boneFacials = boneFacials;
		bap.boneEffect = boneEffect;
		// Dictionary.Add throws on a duplicate id, and both get and unregist throw
		// KeyNotFoundException for an unknown id.
		_boneDic.Add( id, bap );
	}
	public BoneAnimationPlayer get( string id )
	{
		return _boneDic[id];
	}
	public void unregist( string id )
	{
		BoneAnimationPlayer target = _boneDic[id];
		_boneDic.Remove( id );

		DataObject.of.remove( target );
	}
}
