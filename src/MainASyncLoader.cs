/*
 * Boot loader. On Start it forces a garbage collection and waits for Unity to unload unused assets
 * before loading the game scene. If AssetBundleInfo enables bundles, it loads the scene bundle and
 * the extra bundles from StreamingAssets into a static cache, prefetches their assets on the first
 * run, and opens the bundle's first scene. Otherwise it loads a scene by build index. The first
 * run is detected by the absence of a GameController-tagged object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MainASyncLoader : MonoBehaviour 
{
    public int m_IndexOfSceneToLoad = 1;
    public AssetBundleInfo m_assetBundleInfo;
    /// <summary>
    /// Static, so bundles loaded once stay cached for later runs of this loader; keyed by bundle
    /// name.
    /// </summary>
    private static Dictionary<string, AssetBundle> m_loadedBundles = null;

	void Start()
	{
        StartCoroutine(PerformMemoryCleanup());
	}

    private IEnumerator PerformMemoryCleanup()
    {
        float startTime = Time.time;
        System.GC.Collect();
        AsyncOperation op = Resources.UnloadUnusedAssets();
        while (!op.isDone)
        {
            yield return null;

        }
        Debug.Log("Memory cleanup completed in time=" + (Time.time - startTime));
        // Loading begins only after the cleanup has finished.
        StartGame();
        yield break;
    }

    private void StartGame()
    {
        StartCoroutine(LoadGame());
    }

    private IEnumerator LoadAssetBundles(bool firstTime)
    {
        if (m_loadedBundles == null)
        {
            m_loadedBundles = new Dictionary<string, AssetBundle>();
        }

        // The scene bundle comes first, followed by the extra bundles in Inspector order.
        List<string> combinedBundleNames = new List<string>();
        combinedBundleNames.Add(m_assetBundleInfo.m_sceneBundleName);
        foreach (string bundleName in m_assetBundleInfo.m_bundleNames)
        {
            combinedBundleNames.Add(bundleName);
        }

        float startTime;
        foreach (string bundleName in combinedBundleNames)
        {
            
            startTime = Time.time;
            string path = Path.Combine(Application.streamingAssetsPath, bundleName);
            // Cached bundles are skipped. A bundle that fails to load is only logged and not
            // cached, so a later run tries it again.
            if (!m_loadedBundles.ContainsKey(bundleName))
            {
                AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
                while (!request.isDone)
                {
                    yield return null;
                }
                AssetBundle bundle = request.assetBundle;
                if (bundle == null)
                {
                    Debug.Log("Failed to load AssetBundle at " + path + "!");
                }
                else
                {
                    Debug.Log("Asset bundle '" + bundle.name + "' loaded in " + (Time.time - startTime) + " sec");
                    m_loadedBundles[bundleName] = request.assetBundle;
                }

            }
            else
            {
                Debug.Log("skipping bundle '" + bundleName + "' because it is already loaded");
            }
        }


        // The scene bundle must be in the cache, because the dictionary indexer throws for a
        // missing key.
        string[] paths = m_loadedBundles[m_assetBundleInfo.m_sceneBundleName].GetAllScenePaths();
        for (int i = 0; i < paths.Length; i++)
        {
            Debug.Log("scene path=" + paths[i]);
        }

        // Prefetching is spread over frames. After each asset, if more than 0.05 s of real time
        // has passed since the last yield, it waits for the end of the frame, so a frame spends
        // about 50 ms plus one asset load.
        if (firstTime)
        {
            float timeWhenYielded = Time.realtimeSinceStartup;
            // now that we have all the bundles loaded, might as well prefetch all the assets
            foreach (string bundleName in combinedBundleNames)
            {
                if (!m_loadedBundles.ContainsKey(bundleName))
                {
                    continue;
                }
                string[] assets = m_loadedBundles[bundleName].GetAllAssetNames();
                foreach( string assetName in assets)
                {
                    m_loadedBundles[bundleName].LoadAsset(assetName);
                    if (Time.realtimeSinceStartup - timeWhenYielded > 0.05f)
                    {
                        timeWhenYielded = Time.realtimeSinceStartup;
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }

        Debug.Log("attempting to load scene " + paths[0]);
        startTime = Time.time;
        // Loads the first scene path, so the scene bundle must contain at least one scene.
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync(paths[0]);
        while (!asyncOp.isDone)
        {

            yield return null;

        }

        Debug.Log("scene loaded in " + (Time.time - startTime) + " sec");

    }

    private IEnumerator LoadGame()
    {
        SaveLoad saveLoad = SaveLoad.singleton;

        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        bool firstTime = gameController == null;
        Debug.LogWarning("------------------ Is this the first time??  " + firstTime);


        if (m_assetBundleInfo.m_useAssetBundles)
        {
            // The bundle coroutine is started but not awaited, so LoadGame ends at once in this
            // branch.
            StartCoroutine(LoadAssetBundles( firstTime ));
        }
        else
        {

            // Build index from the Inspector, 1 by default.
            AsyncOperation asyncOp = SceneManager.LoadSceneAsync(m_IndexOfSceneToLoad);
            while (!asyncOp.isDone)
            {
                yield return null;
            }
            
            Debug.Log("scene loaded");
        }

    }
}
