/*
 * Unity view controller loaded under the resource name DownloadVC, with two text fields and an
 * empty Update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DownloadVC : FMGUIViewController<DownloadVC>
{

    public override string ResourceName
    {
        get
        {
            return "DownloadVC";
        }
    }

    public UnityEngine.UI.Text downloadText;
    public UnityEngine.UI.Text descriptionText;

    void Update()
    {
    }
}
