/*
 * Launches an external command-line tool to reconcile the whole depot path recursively, passing
 * its output straight through.
 */
using UnityEngine;

public class P4 : MonoBehaviour {

    static readonly string PATH_TO_P4 = "p4";
    static readonly string P4_DEPOT_PATH = "//depot/WhiteNightUnity";

    static public void Reconcile()
    {
        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(PATH_TO_P4, " reconcile -ead " + P4_DEPOT_PATH + "/...");

        info.RedirectStandardOutput = false;
        info.RedirectStandardError = false;
        info.UseShellExecute = false;

        // The using block disposes the process handle right away; nothing waits for the command to
        // finish.
        using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
        {
        }
    }
}
