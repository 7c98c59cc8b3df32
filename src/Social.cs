using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Singleton that captures a screenshot and hands it with a text to the share plugin; run it as a
/// coroutine.
/// </summary>
public class Social : MonoBehaviour {
    private const string imageFile = "image.png";
    private const string imageFolder = "images";

    public static Social Instance { get; private set; }

    private bool isSharing;

    void Awake() {
        if (Instance != null) {
            Destroy(gameObject);
        }
        else {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start () {
        isSharing = false;
    }

    // Update is called once per frame
    void Update () {
    }

    public IEnumerator Share(int stage, int level)
    {
        // Repeated calls while a share is in progress return without doing anything.
        if (!isSharing) {
            isSharing = true;

            Debug.Log("Share: (stage, level) = (" + stage + ", " + level + ")");

            // Image の保存
            string dir = Application.persistentDataPath + "/" + imageFolder;
            if (!Directory.Exists(dir)) {
                Directory.CreateDirectory(dir);
            }
            string file = dir + "/" + imageFile;

            // The capture path is relative, and the file is written some frames later, so an earlier
            // image is deleted first and the loop below polls until it can open the new one exclusively
            // and it has a non-zero size.
            File.Delete(file);
            Application.CaptureScreenshot(imageFolder + "/" + imageFile);

            long filesize = 0;
            while (filesize == 0) {
                yield return new WaitForEndOfFrame();

                bool accessFail = false;
                FileStream fileStream = null;
                try {
                    fileStream = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                }
                catch {
                    Debug.Log("File is opend or locked.");
                    accessFail = true;
                }
                finally {
                    if (fileStream != null)
                        fileStream.Close();
                }

                if (!accessFail) {
                    FileInfo fileInfo = new FileInfo(file);
                    if (fileInfo != null && fileInfo.Exists) 
                        filesize = fileInfo.Length;
                }
            }

            // tweet する文章の作成
            string text = "Level " + level.ToString("D2") + " / " + GlobalData.islandNames[stage - 1] + " #" + GlobalData.hashTag;

            // Extra delay after the file appears before passing it to the share call.
            yield return new WaitForSeconds(1f);

            SocialConnector.Share(text, GlobalData.appURL, file);

            isSharing = false;
        }
    }
}
