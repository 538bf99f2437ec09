/*
 * Holds the state of one board cell (taken, abandoned, already checked, and its vertical and
 * horizontal counts) and drives its visible block through two scale tweens. Occupy and SetGrid
 * disable the collider when they mark the cell taken, while Perfect marks it taken and enables the
 * collider. PlayDown and PlayUp move the block between half height and zero height, and PlayDown
 * hides it at the bottom.
 */
using UnityEngine;

public class Grid : MonoBehaviour
{
	public bool occupy = false;
	public bool wasChecked = false;
	public GameObject gridGO = null;
	public TweenScale gridGO_TweenScale = null;
	public TweenScale gridGO_TweenScale2 = null;
	public bool abandoned = false;

	/// <summary>
	/// Both counts start at 1, and ClearGridCheckInfo returns them to 1 while clearing wasChecked.
	/// </summary>
	public int verticalSuccessiveCount = 1;
	public int horizontalSuccessiveCount = 1;

	/// <summary>
	/// Enter and Exit give the same answer: true only while the cell is not occupied.
	/// </summary>
	public bool Enter()
	{
		if (!occupy)
		{
			return true;
		}

		return false;
	}
	public bool Exit()
	{
		if (!occupy)
		{
			return true;
		}

		return false;
	}
	public void Occupy()
	{
		occupy = true;
		CloseCollider();
	}
	/// <summary>
	/// Clears both flags and shows the block at half height, but leaves the collider as it was.
	/// </summary>
	public void Reset()
	{
		occupy = false;
		abandoned = false;

		OpenGrid();
		ShowGridGO();

		gridGO_TweenScale.transform.localScale = new Vector3(1, 0.5f, 1);
	}


	public void SetMaterial(Material newMaterial)
	{
		gridGO.GetComponent<MeshRenderer>().sharedMaterial = newMaterial;
	}

	public void SetMaterialAndMesh(Material newMaterial , Mesh newMesh)
	{
		gridGO.GetComponent<MeshRenderer>().sharedMaterial = newMaterial;
		gridGO.GetComponent<MeshFilter>().sharedMesh = newMesh;
	}

	public void Perfect()
	{
		this.occupy = true;
		this.abandoned = false;
		OpenCollider();
	}

	public void Abandoned()
	{
		this.abandoned = true;
	}


	public void CloseGrid()
	{
		this.gameObject.SetActive(false);
	}
	public void OpenGrid()
	{
		this.gameObject.SetActive(true);
	}

	public void HideGridGO()
	{
		this.gridGO.SetActive(false);
	}
	
	public void ShowGridGO()
	{
		this.gridGO.SetActive(true);
	}

	public void CloseCollider()
	{
		this.GetComponent<Collider>().enabled = false;
	}
	public void OpenCollider()
	{
		this.GetComponent<Collider>().enabled = true;
	}

	public void ClearGridCheckInfo()
	{
		this.verticalSuccessiveCount = 1;
		this.horizontalSuccessiveCount = 1;
		this.wasChecked = false;
	}

	/// <summary>
	/// False arguments only clear the flags: a hidden block is not shown again, and a disabled
	/// collider is not re-enabled.
	/// </summary>
	public void SetGrid(bool _occupy , bool _abandoned)
	{
		this.abandoned = _abandoned;
		if (this.abandoned)
		{
			HideGridGO();
		}

		this.occupy = _occupy;
		if (this.occupy)
		{
			CloseCollider();
		}
	}

	public void PlayPerfectAnimation()
	{
		ShowGridGO();
		gridGO_TweenScale.ResetToBeginning();
		gridGO_TweenScale.PlayForward();
	}

	public void PlayDown()
	{
		// Registered as one-shot, so the hide runs only when this lowering finishes.
		EventDelegate.Add(this.gridGO_TweenScale2.onFinished , HideGridGO , true);
		gridGO_TweenScale2.from = new Vector3(1, 0.5f, 1);
		gridGO_TweenScale2.to = new Vector3(1, 0.0f, 1);
		
		gridGO_TweenScale2.ResetToBeginning();
		gridGO_TweenScale2.PlayForward();
	}

	public void PlayUp()
	{
		ShowGridGO();
		// Drops a hide still queued by an unfinished PlayDown; without this, the block would
		// vanish as soon as the rise completes.
		EventDelegate.Remove(gridGO_TweenScale2.onFinished, HideGridGO);

		gridGO_TweenScale2.from = new Vector3(1, 0.0f, 1);
		gridGO_TweenScale2.to = new Vector3(1, 0.5f, 1);

		gridGO_TweenScale2.ResetToBeginning();
		gridGO_TweenScale2.PlayForward();
	}
}
