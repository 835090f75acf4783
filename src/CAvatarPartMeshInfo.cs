using UnityEngine;


/// <summary>
/// Asset that pairs a mesh with its material; content holds their file names in the order mesh,
/// then material.
/// </summary>
public class CAvatarPartMeshInfo : ScriptableObject 
{
	/// <summary>
    /// 包含数组(0:网格文件,1:材质文件)
    /// </summary>
    public string[] content;
    /// <summary>
    /// 网格数据
    /// </summary>
    public Mesh mesh;
    /// <summary>
    /// 材质数据
    /// </summary>
    public Material material;
}
