/*
 * Switches the scene between eleven visual themes by swapping materials on the background, fog
 * planes and grids, and by toggling theme-specific floors, lights, particles and props. A theme
 * can be chosen in two ways: an inspector checkbox polled in Update, which also records the choice
 * through PlayerInformation, or a direct SetTheme call, which does not record it. SetTheme
 * dispatches to one ThemeNN method. Each of these first calls Reset to return every shared object
 * to a neutral state, then turns on only its own pieces. Any new theme-only object must be
 * switched off in Reset as well as switched on in its theme.
 */
using UnityEngine;

public class GameThemeController : MonoBehaviour
{
	#region 粒子特效 
	[SerializeField]
	GameObject starParticle = null;
	#endregion

	#region 主体部分
	[SerializeField]
	TransparentControl[] fogs_TransparentControl = null;
	[SerializeField]
	MeshRenderer background = null, di = null;
	[SerializeField]
	GridsManager gridsManager = null;
	[SerializeField]
	GameObject light = null;
	/// <summary>
	/// Shared mesh of gridGO, captured in Awake. Every theme except the first passes it to the
	/// grids, which puts back this shape after theme 1 has swapped in theme01GridMesh.
	/// </summary>
	Mesh gridsMesh;
	#endregion

	#region GUI部分
	[SerializeField]
	GameObject gridGO;
	/// <summary>
	/// Inspector checkboxes used as one-shot buttons: ticking one at runtime applies that theme on
	/// the next frame, and the flag then clears itself.
	/// </summary>
	[SerializeField]
	bool theme01, theme02, theme03, theme04, theme05, theme06, theme07, theme08, theme09, theme10, theme11;
	#endregion

	/// <summary>
	/// Must run before any theme from 2 to 11 is applied, since those pass gridsMesh to the grids.
	/// If gridGO has no MeshFilter, this line throws a NullReferenceException.
	/// </summary>
	void Awake()
	{
		gridsMesh = gridGO.GetComponent<MeshFilter>().sharedMesh;
	}

	/// <summary>
	/// Flags are checked in ascending order, and each set flag is cleared before its theme is
	/// applied, so it fires only once. If several are ticked in the same frame, all of them run in
	/// turn. For example, with theme03 and theme07 both set, theme 3 is applied and saved, then
	/// theme 7 replaces it, so 7 is what stays on screen and is stored last.
	/// </summary>
	void Update()
	{
		if (theme01)
		{
			theme01 = false;
			SetTheme(1);
			PlayerInformation.SetUsingTheme(1);
		}
		if (theme02)
		{
			theme02 = false;
			SetTheme(2);
			PlayerInformation.SetUsingTheme(2);
		}
		if (theme03)
		{
			theme03 = false;
			SetTheme(3);
			PlayerInformation.SetUsingTheme(3);
		}
		if (theme04)
		{
			theme04 = false;
			SetTheme(4);
			PlayerInformation.SetUsingTheme(4);
		}
		if (theme05)
		{
			theme05 = false;
			SetTheme(5);
			PlayerInformation.SetUsingTheme(5);
		}
		if (theme06)
		{
			theme06 = false;
			SetTheme(6);
			PlayerInformation.SetUsingTheme(6);
		}
		if (theme07)
		{
			theme07 = false;
			SetTheme(7);
			PlayerInformation.SetUsingTheme(7);
		}
		if (theme08)
		{
			theme08 = false;
			SetTheme(8);
			PlayerInformation.SetUsingTheme(8);
		}
		if (theme09)
		{
			theme09 = false;
			SetTheme(9);
			PlayerInformation.SetUsingTheme(9);
		}
		if (theme10)
		{
			theme10 = false;
			SetTheme(10);
			PlayerInformation.SetUsingTheme(10);
		}
		if (theme11)
		{
			theme11 = false;
			SetTheme(11);
			PlayerInformation.SetUsingTheme(11);
		}
	}

	/// <summary>
	/// Maps an index to its theme method; any value outside 1 to 11, such as 0 or 12, falls back to
	/// theme 1. Unlike the checkbox path in Update, this does not call
	/// PlayerInformation.SetUsingTheme, so callers that want the choice stored must do that
	/// themselves.
	/// </summary>
	public void SetTheme(int themeIndex)
	{
		switch (themeIndex)
		{
			case 1:
				Theme01();
				break;
			case 2:
				Theme02();
				break;
			case 3:
				Theme03();
				break;
			case 4:
				Theme04();
				break;
			case 5:
				Theme05();
				break;
			case 6:
				Theme06();
				break;
			case 7:
				Theme07();
				break;
			case 8:
				Theme08();
				break;
			case 9:
				Theme09();
				break;
			case 10:
				Theme10();
				break;
			case 11:
				Theme11();
				break;
			default:
				Theme01();
				break;
		}
	}

	/// <summary>
	/// Moves one theme's base floor onto the given layer and leaves the floor's active state
	/// untouched. Indexes outside 1 to 11 change nothing here, unlike SetTheme, which falls back to
	/// theme 1.
	/// </summary>
	public void SetBaseFloorLayer(int themeIndex, int layer)
	{
		switch (themeIndex)
		{
			case 1:
				// GetComponentsInChildren also returns the floor's own Transform, so the floor
				// root gets the layer along with the descendants it returns.
				foreach (Transform child in theme01BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 5:
				foreach (Transform child in theme05BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 6:
				foreach (Transform child in theme06BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 7:
				foreach (Transform child in theme07BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 8:
				foreach (Transform child in theme08BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 9:
				foreach (Transform child in theme09BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 10:
				foreach (Transform child in theme10BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 2:
				foreach (Transform child in theme02BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 3:
				foreach (Transform child in theme03BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 4:
				foreach (Transform child in theme04BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
			case 11:
				foreach (Transform child in theme11BaseFloor.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = layer;
				}
				break;
		}

	}

	#region 11种模式

	#region 第一种模式
	[SerializeField]
	Material theme01FogMaterial = null;
	[SerializeField]
	Material theme01BackgroundMaterial = null;
	[SerializeField]
	Material theme01GridsMaterial = null;
	[SerializeField]
	Material theme01Grids_02Material = null;
	[SerializeField]
	GameObject theme01BaseFloor = null;
	[SerializeField]
	GameObject theme01Particle01 = null, theme01Particle02 = null, theme01Particle03 = null;
	[SerializeField]
	Mesh theme01GridMesh = null;
	/// <summary>
	/// Theme 1 is the only theme that gives the grids a second material and a mesh of its own
	/// instead of gridsMesh. The fog planes that Reset has just re-enabled are hidden again here.
	/// </summary>
	void Theme01()
	{
		Reset();
		starParticle.SetActive(false);
		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.gameObject.SetActive(false);
		}
		background.sharedMaterial = theme01BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme01GridsMaterial, theme01Grids_02Material, theme01GridMesh);

		theme01Particle01.SetActive(true);
		theme01Particle02.SetActive(true);
		theme01Particle03.SetActive(true);

		theme01BaseFloor.SetActive(true);
	}
	#endregion
	#region 第二种模式
	[SerializeField]
	Material theme02FogMaterial = null;
	[SerializeField]
	Material theme02BackgroundMaterial = null;
	[SerializeField]
	Material theme02GridsMaterial = null;
	[SerializeField]
	GameObject theme02BaseFloor = null;
	[SerializeField]
	GameObject theme02Light = null;
	void Theme02()
	{
		Reset();
		// Reset has just switched the main light on, so turning it off must come after Reset.
		// theme02Light stands in for it until the next Reset disables theme02Light and restores
		// the main light.
		light.SetActive(false);
		theme02Light.SetActive(true);

		starParticle.SetActive(true);
		// Fog planes stay active, because Reset re-enabled them; here they only change material.
		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.SetMaterial(theme02FogMaterial);
		}
		background.sharedMaterial = theme02BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme02GridsMaterial, gridsMesh);

		theme02BaseFloor.SetActive(true);
	}
	#endregion

	#region 第三种
	[SerializeField]
	Material theme03FogMaterial = null;
	[SerializeField]
	Material theme03BackgroundMaterial = null;
	[SerializeField]
	Material theme03GridsMaterial = null;
	[SerializeField]
	GameObject theme03BaseFloor = null;
	void Theme03()
	{
		Reset();

		starParticle.SetActive(true);
		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.SetMaterial(theme03FogMaterial);
		}
		background.sharedMaterial = theme03BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme03GridsMaterial, gridsMesh);

		theme03BaseFloor.SetActive(true);
	}
	#endregion
	#region 第四种
	[SerializeField]
	Material theme04BackgroundMaterial = null;
	[SerializeField]
	Material theme04GridsMaterial = null;
	[SerializeField]
	GameObject theme04BaseFloor = null;
	[SerializeField]
	GameObject theme04Moon = null;
	void Theme04()
	{
		Reset();

		starParticle.SetActive(true);
		// Hiding the fog has to follow Reset, which re-enables every fog plane.
		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.gameObject.SetActive(false);
		}
		background.sharedMaterial = theme04BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme04GridsMaterial, gridsMesh);

		theme04BaseFloor.SetActive(true);
		theme04Moon.SetActive(true);
	}
	#endregion
	#region 第五种
	[SerializeField]
	Material theme05FogMaterial = null;
	[SerializeField]
	Material theme05BackgroundMaterial = null;
	[SerializeField]
	Material theme05GridsMaterial = null;
	[SerializeField]
	GameObject theme05BaseFloor = null;
	[SerializeField]
	GameObject theme05Start = null;
	[SerializeField]
	GameObject theme05Particle = null;
	[SerializeField]
	GameObject theme05Light = null;
	void Theme05()
	{
		Reset();

		// Like theme 2, this replaces the main light with theme05Light. It also shows theme05Start
		// and theme05Particle, each of which Reset hides again.
		light.SetActive(false);
		starParticle.SetActive(false);
		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.SetMaterial(theme05FogMaterial);
		}
		background.sharedMaterial = theme05BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme05GridsMaterial, gridsMesh);

		theme05BaseFloor.SetActive(true);
		theme05Particle.gameObject.SetActive(true);

		theme05Start.SetActive(true);
		theme05Light.SetActive(true);
	}
	#endregion
	#region 第六种
	[SerializeField]
	Material theme06FogMaterial = null;
	[SerializeField]
	Material theme06BackgroundMaterial = null;
	[SerializeField]
	Material theme06DiMaterial = null;
	[SerializeField]
	Material theme06GridsMaterial = null;
	[SerializeField]
	GameObject theme06BaseFloor = null;
	void Theme06()
	{
		Reset();

		starParticle.SetActive(true);
		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.SetMaterial(theme06FogMaterial);
		}
		background.sharedMaterial = theme06BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme06GridsMaterial, gridsMesh);

		theme06BaseFloor.SetActive(true);
	}
	#endregion
	#region 第七种
	[SerializeField]
	Material theme07FogMaterial = null;
	[SerializeField]
	Material theme07BackgroundMaterial = null;
	[SerializeField]
	Material theme07GridsMaterial = null;
	[SerializeField]
	GameObject theme07BaseFloor = null;
	[SerializeField]
	GameObject theme07Particle = null;
	void Theme07()
	{
		Reset();

		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.SetMaterial(theme07FogMaterial);
		}
		background.sharedMaterial = theme07BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme07GridsMaterial, gridsMesh);

		theme07BaseFloor.SetActive(true);
		theme07Particle.gameObject.SetActive(true);
		// Reset never changes starParticle, so every theme sets it explicitly; otherwise the
		// previous theme's stars would carry over.
		starParticle.SetActive(false);
	}
	#endregion
	#region 第八种
	[SerializeField]
	Material theme08BackgroundMaterial = null;
	[SerializeField]
	Material theme08GridsMaterial = null;
	[SerializeField]
	GameObject theme08BaseFloor = null;
	[SerializeField]
	GameObject theme08Particle = null;
	[SerializeField]
	GameObject theme08Sun = null;
	void Theme08()
	{
		Reset();

		starParticle.SetActive(true);
		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.gameObject.SetActive(false);
		}
		background.sharedMaterial = theme08BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme08GridsMaterial, gridsMesh);

		theme08BaseFloor.SetActive(true);
		theme08Particle.gameObject.SetActive(true);
		starParticle.SetActive(false);
		// theme08Sun and theme04Moon are both hidden by Reset, so each prop shows only while its
		// own theme is active.
		theme08Sun.SetActive(true);
	}
	#endregion
	#region 第九种
	[SerializeField]
	Material theme09FogMaterial = null;
	[SerializeField]
	Material theme09BackgroundMaterial = null;
	[SerializeField]
	Material theme09GridsMaterial = null;
	[SerializeField]
	GameObject theme09BaseFloor = null;
	void Theme09()
	{
		Reset();

		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.SetMaterial(theme09FogMaterial);
		}
		background.sharedMaterial = theme09BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme09GridsMaterial, gridsMesh);

		theme09BaseFloor.SetActive(true);
		starParticle.SetActive(false);
	}
	#endregion
	#region 第十种
	[SerializeField]
	Material theme10BackgroundMaterial = null;
	[SerializeField]
	Material theme10GridsMaterial = null;
	[SerializeField]
	GameObject theme10BaseFloor = null;
	void Theme10()
	{
		Reset();

		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.gameObject.SetActive(false);
		}
		background.sharedMaterial = theme10BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme10GridsMaterial, gridsMesh);

		theme10BaseFloor.SetActive(true);
		starParticle.SetActive(false);
	}
	#endregion
	#region 第十一种
	[SerializeField]
	Material theme11FogMaterial = null;
	[SerializeField]
	Material theme11BackgroundMaterial = null;
	[SerializeField]
	Material theme11GridsMaterial = null;
	[SerializeField]
	GameObject theme11BaseFloor = null;
	void Theme11()
	{
		Reset();

		starParticle.SetActive(true);
		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.SetMaterial(theme11FogMaterial);
		}
		background.sharedMaterial = theme11BackgroundMaterial;
		gridsManager.SetAllGridsMaterialAndMesh(theme11GridsMaterial, gridsMesh);

		theme11BaseFloor.SetActive(true);

	}
	#endregion
	#endregion

	/// <summary>
	/// Returns the scene to the state every theme builds on: main light on; theme02Light,
	/// theme05Light and di off; all eleven base floors off; all fog planes on; and every theme-only
	/// particle, sun, moon and start object off. It does not touch materials or starParticle, so
	/// each theme sets the background, grids and stars itself.
	/// </summary>
	void Reset()
	{
		light.SetActive(true);
		theme02Light.SetActive(false);
		theme05Light.SetActive(false);
		di.gameObject.SetActive(false);

		theme01BaseFloor.SetActive(false);
		theme02BaseFloor.SetActive(false);
		theme03BaseFloor.SetActive(false);
		theme04BaseFloor.SetActive(false);
		theme05BaseFloor.SetActive(false);
		theme06BaseFloor.SetActive(false);
		theme07BaseFloor.SetActive(false);
		theme08BaseFloor.SetActive(false);
		theme09BaseFloor.SetActive(false);
		theme10BaseFloor.SetActive(false);
		theme11BaseFloor.SetActive(false);

		// Fog planes are re-enabled here, so themes with fog only need to change its material,
		// while themes without fog hide the planes again after this call.
		foreach (TransparentControl fog_TC in fogs_TransparentControl)
		{
			fog_TC.gameObject.SetActive(true);
		}

		theme01Particle01.gameObject.SetActive(false);
		theme01Particle02.gameObject.SetActive(false);
		theme01Particle03.gameObject.SetActive(false);
		theme05Particle.gameObject.SetActive(false);
		theme07Particle.gameObject.SetActive(false);
		theme08Particle.gameObject.SetActive(false);
		theme08Sun.SetActive(false);
		theme04Moon.SetActive(false);
		theme05Start.SetActive(false);
	}
}
