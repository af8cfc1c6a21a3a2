/*
 * An obstacle that cycles through textureList on targetRenderer's shared material at fps frames
 * per second. It starts on spawn and holds the current frame while paused or game over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextureAnimationObject : ObstacleObject
{
	public Renderer targetRenderer;
	public List<Texture2D> textureList = new List<Texture2D>();
	public float fps = 6;
	
	private int curIdx;
	private Texture2D curTexture;
	private Material _mat;
	
	private bool _animating = false;

	public override void OnSpawned() 
	{
		base.OnSpawned();
		if(targetRenderer != null)
		{
			// Because sharedMaterial is changed, every renderer using that material animates too.
			_mat = targetRenderer.sharedMaterial;
			if(textureList.Count > 0)
			{	
				curIdx = 0;
				curTexture = textureList[0];
				_mat.mainTexture = curTexture;
				StartCoroutine(Animate());
				_animating = true;
			}
		}
	}

	private IEnumerator Animate()
	{
		while(true)
		{
			// At fps 6 each frame lasts about 0.167 s. The index wraps by modulo, so 3 textures
			// cycle 0, 1, 2, 0.
			yield return new WaitForSeconds(1f / fps);
			if(!GameManager.instance.isPause && !GameManager.instance.isGameOver)
			{
				curIdx++;
				curIdx = curIdx % textureList.Count;
				curTexture = textureList[curIdx];
				_mat.mainTexture = curTexture;	
			}
			yield return 0;
		}
	}
}
