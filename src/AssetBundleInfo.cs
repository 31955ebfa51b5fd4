/*
 * Inspector settings that tell the loader whether to use asset bundles and which ones to load.
 */
using UnityEngine;

public class AssetBundleInfo : MonoBehaviour 
{
    public bool m_useAssetBundles = false;

    public string m_sceneBundleName = "main";

    public string[] m_bundleNames = {
        "audio",
        "sprites"
    };
}
