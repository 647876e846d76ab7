/*
 * A single grid tile with four links to adjacent tiles in StageManager.BlockGrid (0 is y+1, 1 is
 * x+1, 2 is y-1, 3 is x-1), each mirrored on the neighbour at the opposite index. Init and
 * ChangePosition rebuild links through AttachBlocks; SetBomb and ChangePosition first drop the
 * reverse links. Selection is a flood fill over linked tiles of one type into a shared
 * StageManager list.
 */
using UnityEngine;
using DG.Tweening;

public class Block : MonoBehaviour {

	public MyBlockType myType;
	public SpriteRenderer myBody;
	public Block[] nearbyBlocks;
	public Transform myTransform;
	public bool isSelected = false;
	public float currentY;
	public int myX;
	public int myY;
	int myTypeIndex;
	Vector3 biggerSize = Vector3.one * 1.2f;
	Vector3 defaultSize = new Vector3 (1, 1, 1);


	void Awake () {
		myTransform = transform;
		myTypeIndex = (int)myType;
		if(myBody == null)
			myBody = myTransform.Find ("Body").GetComponent<SpriteRenderer> ();
	}

	/// <summary>
	/// Eases toward the target each physics step: the tile grows back from zero after OnSpawned,
	/// and the body swells to 1.2 while selected.
	/// </summary>
	void FixedUpdate () {  
		if(myTransform.localScale != Vector3.one)
			myTransform.localScale = Vector3.Lerp (myTransform.localScale, Vector3.one,Time.fixedDeltaTime*7f);

		if (isSelected) { 
			myBody.transform.localScale = Vector3.Lerp (myBody.transform.localScale, biggerSize,Time.fixedDeltaTime*11f);
		} else if(myBody.transform.localScale != Vector3.one){
			myBody.transform.localScale = Vector3.Lerp (myBody.transform.localScale, defaultSize,Time.fixedDeltaTime*11f);
		}
	}

	void OnSpawned(){
		myTransform.localScale = Vector3.zero;
	} 

	public void OnDespawned()
	{
		StageManager.Instance.RemoveByList (this);
	}

	public void Init(int x, int y)
	{
		myBody.sortingOrder = Enums.BlockDefaultLayer;
		myBody.transform.localScale = defaultSize;
	
		myX = x;
		myY = y;
		AttachBlocks ();
		StageManager.Instance.AddByList (this);
	}

	public void SetMyY(int y)
	{
		myY = y;
	}

	public void SetBomb()
	{
		// Unlink before freeing the grid cell, and spawn the particle at the current position
		// before despawning.
		RealeaseNearbyBlocks ();
		StageManager.Instance.BlockGrid [myX, myY] = null;
		StageManager.Instance.SpawnParticle (myTypeIndex, myTransform.position);
		StageManager.DoDespawn (myTransform);
	}

	void RealeaseNearbyBlocks()
	{
		// Only the neighbours' back-links are cleared; this tile's own array keeps its references.
		for (int i = 0; i < nearbyBlocks.Length; i++) {
			if(nearbyBlocks[i]==null)
				continue;
			switch (i) {
			case 0:
				if(nearbyBlocks[0]!=null)
					nearbyBlocks[0].nearbyBlocks[2] = null;
				break;
			case 1:
				if (nearbyBlocks [1] != null)
					nearbyBlocks [1].nearbyBlocks [3] = null;
				break;
			case 2:
				if (nearbyBlocks [2] != null)
					nearbyBlocks [2].nearbyBlocks [0] = null;
				break;
			case 3:
				if (nearbyBlocks [3] != null)
					nearbyBlocks [3].nearbyBlocks [1] = null;
				break;
			}
		}
	}

	public void FindSelectedBlocks()
	{
		StageManager.Instance.currentSelectedBlockType = myType;
		DoFindNearbyBlocks ();
		// A neighbour's recursion can add this tile back, hence the Contains check; if the search
		// found no matching tile, the list stays empty and this tile stays unselected.
		if (StageManager.Instance.currentSelecetedBlocks.Count != 0) { 
			if(!StageManager.Instance.currentSelecetedBlocks.Contains(this))
				StageManager.Instance.currentSelecetedBlocks.Add (this);
			isSelected = true;
			myBody.sortingOrder = Enums.BlockSelectedLayer;
		}
	}

	public void DoFindNearbyBlocks()
	{
		// Depth-first; isSelected is set before recursing, so each tile is added at most once.
		for (int i = 0; i < nearbyBlocks.Length; i++) {
			if (nearbyBlocks [i] != null && !nearbyBlocks [i].isSelected && nearbyBlocks [i].myType.Equals (StageManager.Instance.currentSelectedBlockType)) {
				nearbyBlocks [i].isSelected = true;
				nearbyBlocks [i].myBody.sortingOrder = Enums.BlockSelectedLayer;
				StageManager.Instance.currentSelecetedBlocks.Add (nearbyBlocks [i]);
				nearbyBlocks [i].DoFindNearbyBlocks ();
			}
		}
	}

	public void AttachBlocks()
	{
		// A fresh array drops old links; boundary checks keep indices inside the grid, and each
		// found neighbour gets its reverse link to this tile.
		nearbyBlocks = new Block[4];
		for (int i = 0; i < nearbyBlocks.Length; i++) {
			switch (i) {
			case 0:
				if (myY == Enums.GridMaxY)
					break;
				if (StageManager.Instance.BlockGrid [myX, myY + 1] != null) {
					nearbyBlocks [0] = StageManager.Instance.BlockGrid [myX, myY + 1];
					nearbyBlocks [0].nearbyBlocks [2] = this;
				}
				break;
			case 1:
				if (myX == Enums.GridMaxX)
					break;
				if (StageManager.Instance.BlockGrid [myX + 1, myY] != null) {
					nearbyBlocks [1] = StageManager.Instance.BlockGrid [myX + 1, myY];
					nearbyBlocks [1].nearbyBlocks [3] = this;
				}
				break;
			case 2:
				if (myY == Enums.GridMinY)
					break;	
				if (StageManager.Instance.BlockGrid [myX, myY - 1] != null) {
					nearbyBlocks [2] = StageManager.Instance.BlockGrid [myX, myY - 1];
					nearbyBlocks [2].nearbyBlocks [0] = this;
				}
				break;
			case 3:
				if (myX == Enums.GridMinX)
					break;
				if (StageManager.Instance.BlockGrid [myX - 1, myY] != null) {
					nearbyBlocks [3] = StageManager.Instance.BlockGrid [myX - 1, myY];
					nearbyBlocks [3].nearbyBlocks [1] = this;				
				}
				break;
			}
		}
	}

	public bool lastCheck()
	{
		// True only when no linked neighbour has the same type.
		for (int i = 0; i < nearbyBlocks.Length; i++) {
			if(nearbyBlocks[i]!=null&&nearbyBlocks[i].myType.Equals(myType))
			   return false;
		}

		return true;
	}

	public void ChangePosition(int afterXPos, int afterYPos, float delayTime)
	{
		// The old cell is cleared and links dropped before moving; grid and links update at once
		// while the tween still runs, and MovingCount counts unfinished tweens. E.g. (2,5) to
		// (2,3) clears [2,5] and links to tiles at (2,4), (3,3), (2,2), (1,3).
		StageManager.Instance.BlockGrid [myX, myY] = null;
		RealeaseNearbyBlocks ();
		Vector3 newPos = new Vector3 (afterXPos, afterYPos, 0);
		StageManager.Instance.MovingCount++;
		myTransform.DOMove (newPos,delayTime,false).SetEase (Ease.OutBounce).OnComplete (
			delegate{ 
				StageManager.Instance.MovingCount--;
			});
		myY = afterYPos;
		myX = afterXPos;
		StageManager.Instance.BlockGrid [myX, myY] = this;
		AttachBlocks ();
	}
}
