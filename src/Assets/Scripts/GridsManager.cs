/*
 * Holds the board's cells and answers questions about them: whether any piece fits and whether all
 * cells are taken. Between floors it turns occupied cells into new free cells and abandons the
 * rest. It also swaps their materials and writes and reads their state as a string of two
 * characters per cell. The cells are gathered once in Awake, and all later calls work on that
 * array.
 */
using UnityEngine;

public class GridsManager : MonoBehaviour
{
	/// <summary>
	/// Includes inactive cells and keeps hierarchy order, which fixes each cell's position in the
	/// save string.
	/// </summary>
	Grid[] grids;
	/// <summary>
	/// Remembered so the floor-0 or other-floor material can be reapplied later without being
	/// passed again.
	/// </summary>
	Material floor00Material;
	Material floorOtherMaterial;

	void Awake()
	{
		grids = GetComponentsInChildren<Grid>(true);
	}

	bool IsFree(Grid grid)
	{
		return !grid.occupy && !grid.abandoned;
	}

	/// <summary>
	/// Matches on rounded x and z and ignores y; 2.4 counts as 2. Returns null when no cell
	/// matches.
	/// </summary>
	Grid GetGrid(Vector3 localPosition)
	{
		foreach (Grid grid in grids)
		{
			if (Mathf.RoundToInt(grid.transform.localPosition.x) == Mathf.RoundToInt(localPosition.x) && Mathf.RoundToInt(grid.transform.localPosition.z) == Mathf.RoundToInt(localPosition.z))
			{
				return grid;
			}
		}
		return null;
	}

	// 是否至少有一个方块能放进还能用的空格
	public bool FindVacancyGrid(Square[] squares)
	{
		foreach (Square square in squares)
		{
			// Passing true includes inactive cells. The colliders here are disabled until dealt,
			// and only their positions matter.
			BoxCollider[] cells = square.GetComponentsInChildren<BoxCollider>(true);
			foreach (Grid origin in grids)
			{
				bool fits = true;
				foreach (BoxCollider cell in cells)
				{
					// Each cell's world offset from the piece's origin is added to the candidate
					// origin cell. With a cell 1 to the right of the origin and the origin cell at
					// x 5, it needs x 6, so no cell matches and the piece does not fit there.
					Grid grid = GetGrid(origin.transform.localPosition + cell.transform.position - square.transform.position);
					fits = fits && grid != null && IsFree(grid);
				}
				if (fits)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when no cell is free, including when there are no cells at all.
	/// </summary>
	public bool CheckIsFull()
	{
		foreach (Grid grid in grids)
		{
			if (IsFree(grid))
			{
				return false;
			}
		}
		return true;
	}

	// 进入下一层: 被盖住的格子成为新的空格, 其余的放弃
	public void ShowGrids()
	{
		// A covered cell becomes free for the next floor. An uncovered cell is abandoned for good,
		// and its collider is closed.
		foreach (Grid grid in grids)
		{
			if (grid.occupy)
			{
				grid.SetGrid(false, false);
			}
			else
			{
				grid.SetGrid(false, true);
				grid.CloseCollider();
			}
		}
	}

	public void Perfect()
	{
		foreach (Grid grid in grids)
		{
			grid.Perfect();
			grid.PlayPerfectAnimation();
		}
	}

	/// <summary>
	/// Abandoned cells keep their state in both this and AllGridsUp.
	/// </summary>
	public void AllGridsDown(bool playAnimation)
	{
		foreach (Grid grid in grids)
		{
			if (grid.abandoned)
			{
				continue;
			}
			if (playAnimation)
			{
				grid.PlayDown();
			}
			else
			{
				grid.HideGridGO();
			}
		}
	}

	public void AllGridsUp(bool playAnimation)
	{
		foreach (Grid grid in grids)
		{
			if (grid.abandoned)
			{
				continue;
			}
			if (playAnimation)
			{
				grid.PlayUp();
			}
			else
			{
				grid.ShowGridGO();
			}
		}
	}

	public void HideAllGrids()
	{
		foreach (Grid grid in grids)
		{
			grid.HideGridGO();
		}
	}

	public void CloseAllGridsCollider()
	{
		foreach (Grid grid in grids)
		{
			grid.CloseCollider();
		}
	}

	/// <summary>
	/// Only free cells get colliders back.
	/// </summary>
	public void OpenAllGridsCollider()
	{
		foreach (Grid grid in grids)
		{
			if (IsFree(grid))
			{
				grid.OpenCollider();
			}
		}
	}

	public void Reset()
	{
		foreach (Grid grid in grids)
		{
			grid.Reset();
		}
	}

	public void SetAllGridsMaterialAndMesh(Material material, Mesh mesh)
	{
		SetAllGridsMaterialAndMesh(material, material, mesh);
	}

	public void SetAllGridsMaterialAndMesh(Material floor00, Material other, Mesh mesh)
	{
		floor00Material = floor00;
		floorOtherMaterial = other;
		foreach (Grid grid in grids)
		{
			// Floor 0 takes the first material and every other floor the second.
			grid.SetMaterialAndMesh(GameManager.nowFloor == 0 ? floor00 : other, mesh);
		}
	}

	public void SetAllGridsToFloor00Material()
	{
		foreach (Grid grid in grids)
		{
			grid.SetMaterial(floor00Material);
		}
	}

	public void SetAllGridsToFloorOtherMaterial()
	{
		foreach (Grid grid in grids)
		{
			grid.SetMaterial(floorOtherMaterial);
		}
	}

	// 每格两位: 占用, 放弃. 两层之间 (存档点) 还没有格子被占用
	public string NowGridsDataConversionToString(bool isBetweenFloors)
	{
		string data = string.Empty;
		foreach (Grid grid in grids)
		{
			// Two characters per cell, occupied then abandoned: an occupied cell followed by a
			// free one gives "1000". Between floors the occupied flag is written as 0.
			data += (grid.occupy && !isBetweenFloors ? "1" : "0") + (grid.abandoned ? "1" : "0");
		}
		return data;
	}

	/// <summary>
	/// Reads the same layout and order that NowGridsDataConversionToString writes. A string shorter
	/// than two characters per cell throws.
	/// </summary>
	public void GridStringDataConversionToDataAndSetGrid(string data)
	{
		for (int i = 0; i < grids.Length; i++)
		{
			grids[i].SetGrid(data[2 * i] == '1', data[2 * i + 1] == '1');
			if (grids[i].abandoned)
			{
				grids[i].CloseCollider();
			}
		}
	}
}
