/*
 * Unit checks on customization data. MeshRendererWarper must write material, mesh and bones into
 * whatever renderer it wraps. Catalogue elements, material infos and mesh infos must give the
 * right ids, colour masks and bone counts. Bones builds the BoneNameInfo assets that both the
 * warper and MeshInfo read their bone lists from.
 */
using Fenrivel;
using Fenrivel.Customization;
using Fenrivel.IGP.VirtualEconomic;
using UnityEngine;
using Xunit;

public class CustomizationDataTests
{
    /// <summary>
    /// Builds a BoneNameInfo asset whose bone list is the given names, in that order.
    /// </summary>
    static BoneNameInfo Bones(params string[] names)
    {
        BoneNameInfo info = ScriptableObject.CreateInstance<BoneNameInfo>();
        info.m_boneName = names;
        return info;
    }

    [Fact]
    public void WarperSwapsMaterialMeshAndBones()
    {
        EngineHost.Reset();
        GameObject root = new GameObject("Rider");
        // Only Hips and Spine exist under the root, so the name Tail cannot be found.
        foreach (string name in new[] { "Hips", "Spine" }) new GameObject(name).transform.parent = root.transform;
        SkinnedMeshRenderer smr = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
        Material material = new Material();
        Mesh mesh = new Mesh();
        MeshRendererWarper skinned = new MeshRendererWarper(smr);
        skinned.m_shareMaterial = material;
        skinned.m_shareMesh = mesh;
        // Bones are matched by name under the root and keep the info's order; a missing name
        // leaves a null entry. That gives Spine, null, Hips.
        skinned.SetBone(root.transform, Bones("Spine", "Tail", "Hips"));
        Assert.Same(material, smr.sharedMaterial);
        Assert.Same(mesh, smr.sharedMesh);
        Assert.Equal(new[] { "Spine", null, "Hips" }, System.Array.ConvertAll(smr.bones, b => b == null ? null : b.name));

        GameObject frame = new GameObject("Frame");
        MeshRenderer mr = frame.AddComponent<MeshRenderer>();
        MeshFilter mf = frame.AddComponent<MeshFilter>();
        // For a MeshRenderer the mesh goes into the MeshFilter on the same object, since the
        // renderer has no mesh of its own.
        MeshRendererWarper plain = new MeshRendererWarper(mr);
        plain.m_shareMaterial = material;
        plain.m_shareMesh = mesh;
        Assert.True(plain.m_isAlive);
        Assert.Same(material, mr.sharedMaterial);
        Assert.Same(mesh, mf.sharedMesh);

        // A renderer that is neither skinned nor a MeshRenderer gives a warper that is not alive.
        Assert.False(new MeshRendererWarper(new GameObject("Trail").AddComponent<TrailRenderer>()).m_isAlive);
    }

    // Elements come from the shipped catalogue; materials and meshes are built as assets.
    [Fact]
    public void PartMaterialAndMeshDataGiveIdsMasksAndBones()
    {
        EngineHost.Reset();
        CustomizeAssetCollection collection = new CustomizeAssetCollection();
        // An element id is the part name plus the model type: the frame's first element is the
        // BIKE variant, and ProHead's second is the FEMALE one.
        PartCustomElement frame = collection.m_newPartInfoDict["BasicFrame"].m_partCustomElements[0];
        PartCustomElement head = collection.m_newPartInfoDict["ProHead"].m_partCustomElements[1];
        Assert.Equal("BasicFrameBIKE", frame.m_id);
        Assert.Equal("ProHeadFEMALE", head.m_id);
        Assert.True(frame.HasColorMask(EColorMask.SECONDARY));
        Assert.False(head.HasColorMask(EColorMask.SECONDARY));
        Assert.False(frame.HasColorMask(EColorMask.TERTIARY));
        Assert.Equal(3, frame.m_boneCount);

        MaterialInfo chrome = ScriptableObject.CreateInstance<MaterialInfo>();
        chrome.name = "Chrome";
        // m_id depends on currency: REAL_CURRENCY gives the IAP id, and NUT falls back to the
        // asset name.
        EngineHost.SetSerializedField(chrome, "m_iapID", "iap.chrome");
        chrome.m_usedCurrency = EUsedCurrency.REAL_CURRENCY;
        Assert.Equal("iap.chrome", chrome.m_id);
        chrome.m_usedCurrency = EUsedCurrency.NUT;
        Assert.Equal("Chrome", chrome.m_id);

        MeshInfo meshInfo = ScriptableObject.CreateInstance<MeshInfo>();
        // With no bone info assigned the count is 0.
        Assert.Equal(0, meshInfo.m_boneCount);
        meshInfo.m_boneInfo = Bones("Frame", "FrontWheel");
        Assert.Equal(2, meshInfo.m_boneCount);
    }
}
