/*
 * Plays the level-clear effect. PlayAnimation reskins the grid renderers for the current theme,
 * starts six numbered animation clips in sequence and plays every PerfectFrame, then hides the
 * object and invokes the caller's action. ChooseSkin must run before the renderer loop, because
 * that loop reads the material and mesh it chooses. Start gives each numbered clip its own
 * animation layer, and Awake saves the grid mesh from gridGO for the themes that use it.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 通关动画
/// </summary>
public class PerfectAnimation : MonoBehaviour
{
    [SerializeField]
    GameAudio gameAudio;
    [SerializeField]
    Animation myAnimation;
    /// <summary>
    /// 通关的长条
    /// </summary>
    [SerializeField]
    PerfectFrame[] perfectFrames;
    /// <summary>
    /// 方框皮肤
    /// </summary>
    public MeshRenderer[] gridMeshRenderers;
    public Material[] gridSkinMaterials;
    Mesh gridsMesh;
    public GameObject gridGO;
    public Mesh theme01GridsMesh;

    /// <summary>
    /// 使用的皮肤材质变量
    /// </summary>
    Material useSkinMaterial;
    /// <summary>
    /// 使用的皮肤网格变量
    /// </summary>
    Mesh useSkinMesh;

    Action callBack;

    void Awake()
    {
        // Captured once and used as the grid mesh for themes 2 to 11.
        gridsMesh = gridGO.GetComponent<MeshFilter>().sharedMesh;
    }

    void Start()
    {
        
        //设置图层显示顺序，保证先出现得在上面
        for (int i = 1; i < 7; ++i)
        {
            string animationName = "PerfectAnimation" + i + "st";
            // With one clip per layer, the StopSameLayer mode in PlayAnimation2 leaves earlier
            // clips running.
            myAnimation[animationName].layer = i;
        }
    }

    void None () { }

    public void PlayAnimation(Action _callBack)
    {
        // callBack is invoked without a check at the end of PlayAnimation2, so it must be
        // non-null.
        callBack = _callBack;

        gameAudio.PlayPerfectSound();

        // Activation comes before StartCoroutine, because a coroutine cannot be started on an
        // inactive object.
        gameObject.SetActive(true);
        //根据当前皮肤选择材质
        ChooseSkin();

        foreach(MeshRenderer mr in gridMeshRenderers)
        {
            //重置透明度
            mr.GetComponent<TransparentAlpha>().alpha = 0;
            //为了方便后面换材质，要先制造个新的材质
            mr.material = new Material(useSkinMaterial);
            //为保证之后能渐变，所以得修改着色器
            mr.material.shader = Shader.Find("Transparent/Diffuse");
            //换网格
            mr.GetComponent<MeshFilter>().sharedMesh = useSkinMesh;

            //重置颜色
            Color color = mr.material.GetColor("_Color");
            // Alpha starts at 0 in both TransparentAlpha and the material colour, so the grid
            // begins invisible.
            color.a = 0;
            mr.material.SetColor("_Color", color);
        }
        

        //开始播放1~6条动画
        StartCoroutine(PlayAnimation2());

        //长条动画
        foreach(PerfectFrame pf in perfectFrames)
        {
            pf.Play();
        }
    }

    /// <summary>
    /// 根据当前皮肤选择材质
    /// </summary>
    void ChooseSkin()
    {
        // Theme n from 1 to 11 picks gridSkinMaterials[n-1], so theme 11 needs at least 11
        // entries; only theme 1 uses theme01GridsMesh.
        switch (PlayerInformation.GetUsingTheme())
        {
            case 1:
                useSkinMaterial = gridSkinMaterials[0];
                useSkinMesh = theme01GridsMesh;
                break;
            case 2:
                useSkinMaterial = gridSkinMaterials[1];
                useSkinMesh = gridsMesh;
                break;
            case 3:
                useSkinMaterial = gridSkinMaterials[2];
                useSkinMesh = gridsMesh;
                break;
            case 4:
                useSkinMaterial = gridSkinMaterials[3];
                useSkinMesh = gridsMesh;
                break;
            case 5:
                useSkinMaterial = gridSkinMaterials[4];
                useSkinMesh = gridsMesh;
                break;
            case 6:
                useSkinMaterial = gridSkinMaterials[5];
                useSkinMesh = gridsMesh;
                break;
            case 7:
                useSkinMaterial = gridSkinMaterials[6];
                useSkinMesh = gridsMesh;
                break;
            case 8:
                useSkinMaterial = gridSkinMaterials[7];
                useSkinMesh = gridsMesh;
                break;
            case 9:
                useSkinMaterial = gridSkinMaterials[8];
                useSkinMesh = gridsMesh;
                break;
            case 10:
                useSkinMaterial = gridSkinMaterials[9];
                useSkinMesh = gridsMesh;
                break;
            case 11:
                useSkinMaterial = gridSkinMaterials[10];
                useSkinMesh = gridsMesh;
                break;
            default:
                // Unknown themes get the first material and keep whatever useSkinMesh held before,
                // which is null on first use.
                useSkinMaterial = gridSkinMaterials[0];
                break;
        }
    }

    IEnumerator PlayAnimation2()
    {
        // Starts clips 1 to 6 at 0.1 s intervals; with the 0.7 s wait below, the object hides
        // about 1.3 s after PlayAnimation.
        for(int i = 1; i < 7; ++i)
        {
            string animationName = "PerfectAnimation" + i + "st";
            myAnimation.Play(animationName, PlayMode.StopSameLayer);
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.7f);
        // Deactivation stops the coroutine only at its next yield, so callBack still runs here.
        gameObject.SetActive(false);
        callBack();


        yield return null;
    }
}
