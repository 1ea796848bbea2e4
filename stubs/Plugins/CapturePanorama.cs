// Stands in for the "360 Panorama Capture" script (namespace CapturePanorama) in the form src/RenderCtrl.cs uses:
// its shader/material fields, CaptureScreenshotAsync and the static tex that the caller polls. The stand-in
// renderer draws nothing, so the capture is a blank 2:1 frame, written to the file asked for (PNG unless the
// name ends in .jpg/.jpeg; a name without extension gets ".png"; a relative name goes under
// Application.persistentDataPath) and then published in tex.
using System.Collections;
using System.IO;
using UnityEngine;

namespace CapturePanorama
{
    public class CapturePanorama : MonoBehaviour
    {
        // The script's default of 8192 is cut to 2048: the frame is blank, and encoding 8192 x 4096 takes seconds.
        const int panoramaWidth = 2048;

        public static Texture2D tex;

        public Material fadeMaterial;
        public ComputeShader convertPanoramaShader;
        public ComputeShader convertPanoramaStereoShader;
        public ComputeShader textureToBufferShader;

        public void CaptureScreenshotAsync(string filenameBase)
        {
            tex = null;
            StartCoroutine(Capture(filenameBase));
        }

        IEnumerator Capture(string path)
        {
            yield return new WaitForEndOfFrame();
            Texture2D image = new Texture2D(panoramaWidth, panoramaWidth / 2, TextureFormat.RGB24, false);
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext == "") path += ext = ".png";
            if (!Path.IsPathRooted(path)) path = Path.Combine(Application.persistentDataPath, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, ext == ".jpg" || ext == ".jpeg" ? image.EncodeToJPG() : image.EncodeToPNG());
            tex = image;
        }
    }
}
