/*
 * Lets the user pick an image through the Win32 open-file dialog, re-encodes it to JPG with
 * System.Drawing, loads it into a Texture2D and shows it on a plane just above the floor as a
 * tracing reference, together with a ruler object loaded from Resources. SetScale resizes that
 * plane from a length entered against the ruler and glides the main camera to frame it.
 * SetHideCopyCAD is subscribed to SystemEvt.updateEvt and shows the plane only in two-dimensional
 * mode while isCadVisoal is true. CreatePlane must run before SetScale, and DelCopyCAD removes
 * both objects and the per-frame hook.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using script.common;

public class ImportMgr
{
    private static GameObject copyCAD;
    
    public static GameObject scale;

    public static bool isCadVisoal = true;

    public enum mCopyType
    {
        COPY,
        CLOSE,
    }
    public static mCopyType mCopy =mCopyType.CLOSE;

    public static void CreatePlane(Texture2D tex)
    {
        GameMessage<MessageDef.OnRulerScale>.Dispatch(new MessageDef.OnRulerScale {m_ison = true});
        Vector3 pos = Camera.main.transform.position;
        // Unity treats a destroyed copyCAD as false, so a new plane is made after DelCopyCAD. The
        // per-frame hook is subscribed only here, once for each plane created.
        if (!copyCAD)
        {
            copyCAD = GameObject.CreatePrimitive(PrimitiveType.Plane);
            copyCAD.transform.position = new Vector3(pos.x,  0.01f,pos.z);
            copyCAD.transform.localScale = Vector3.one;
            copyCAD.transform.eulerAngles = new Vector3(0, 180, 0);
            copyCAD.name = "copyCAD";
            mCopy = mCopyType.COPY;
            SystemEvt.updateEvt += SetHideCopyCAD;
        }

        if (!scale)
        {
            scale = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("CopyCAD/Scale"));
            Resources.UnloadUnusedAssets();
            scale.transform.position = new Vector3(pos.x, 4, pos.z);
        }

        
        // A Unity plane is 10 units across at scale 1, so dividing the pixel size by 1000 gives
        // 100 pixels per unit: a 2000 by 1000 image becomes a 20 by 10 unit plane.
        copyCAD.GetComponent<Renderer>().material.mainTexture = tex;
        Vector2 texSzie = new Vector2(tex.width, tex.height);
        copyCAD.transform.localScale = new Vector3(texSzie.x / 1000, 1f, texSzie.y / 1000);
    }

    public static void DelCopyCAD()
    {
        if (copyCAD)
        {
            GameObject.Destroy(copyCAD);
        }

        if (scale)
        {
            GameObject.DestroyImmediate(scale);
        }
        SystemEvt.updateEvt -= SetHideCopyCAD;
    }

    public static void ScaleSetActive(bool b)
    {
        if (scale)
        {
            scale.gameObject.SetActive(b);
        }
    }

    public static void SetScale(int lentgh)
    {
        // A length of 3000 gives k 3, and with the ruler child scale at x 1.5 the plane grows by a
        // factor of 2. size is half the plane's depth in world units plus 3. Because the
        // orthographic size is half the view height, the plane fits vertically: a z scale of 2
        // gives 10 + 3 = 13.
        float k = (lentgh * 1.0f) / 1000;
        copyCAD.transform.localScale = copyCAD.transform.localScale * k / scale.transform.Find("scale").localScale.x;
        float size = copyCAD.transform.localScale.z * 10f / 2 + 3f;
        Vector3 pos = copyCAD.transform.position;
        SystemEvt.StartCoroutineAction(SmoothMoveMainCamera(pos, size, 0.4f));
    }

    public static IEnumerator SmoothMoveMainCamera(Vector3 pos, float orthographicSize, float deltaTime)
    {
        // The per-second rates are chosen so that the move and the zoom finish in deltaTime
        // seconds, so deltaTime must be positive.
        Vector2 distance = new Vector2(pos.x - Camera.main.transform.position.x, pos.z - Camera.main.transform.position.z);
        float deltaSize = orthographicSize - Camera.main.orthographicSize;
        Vector2 movePerTime = distance / deltaTime;
        float sizePerTime = deltaSize / deltaTime;
        // The loop runs while the x offset or the size difference exceeds 0.04, so it ends when
        // both are close. CameraCtr.target moves with the camera so that their offset stays the
        // same.
        while (Mathf.Abs(Camera.main.transform.position.x - pos.x) > 0.04f || Mathf.Abs(Camera.main.orthographicSize - orthographicSize) > 0.04f)
        {
            Vector3 move = new Vector3(movePerTime.x * Time.deltaTime, 0, movePerTime.y * Time.deltaTime);
            CameraCtr.target.transform.position = CameraCtr.target.transform.position + move;
            Camera.main.transform.position = Camera.main.transform.position + move;
            Camera.main.orthographicSize = Camera.main.orthographicSize + sizePerTime  * Time.deltaTime;
            yield return null;
        }
    }

    public static void SetHideCopyCAD()
    {
        if (copyCAD)
        {
            if (EnumList.mType != EnumList.ViewType.TwoD || !isCadVisoal)
            {
                copyCAD.SetActive(false);
            }
            else
            {
                copyCAD.SetActive(true);
            }

        }
    }
}

public class LocalLoadImage
{
    public static void OpenImage()
    {
        OpenFileName ofn = new OpenFileName();
        ofn.structSize = Marshal.SizeOf(ofn);
        // The filter is a list of display-name and pattern pairs separated by nulls and ending in
        // a double null. The 256 and 64 character buffers receive the chosen path and title, and
        // their lengths are passed as maxFile and maxFileTitle.
        ofn.filter = "All Files\0*.*\0\0";
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = UnityEngine.Application.dataPath;
        ofn.title = "导入临摹图";
        ofn.defExt = "JPG";
        ofn.flags = 0x00000008;

        // Returns true only when the user confirms a file; the dialog then writes the path back
        // into ofn.file.
        if (DllTest.GetOpenFileName(ofn))
        {
            System.IO.FileStream fs = new System.IO.FileStream(ofn.file, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.Drawing.Image img = System.Drawing.Image.FromStream(fs);

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // Re-encoding to JPG lets LoadImage read any format that System.Drawing can open.
            // LoadImage replaces the 1024 by 768 size with the image's own size.
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            Texture2D texture = new Texture2D(1024, 768);
            // A JPG of 6291456 bytes or more is skipped with only a log line, and no plane is
            // created.
            if (ms.ToArray().Length >= 6291456)
            {
                Debug.Log("here");
            }
            else
            {
                texture.LoadImage(ms.ToArray());
                texture.Apply();
                ImportMgr.CreatePlane(texture);
            }

            ms.Close();
            ms.Dispose();
            fs.Close();
            fs.Dispose();
        }
    }

    public static void OpenCADImg()
    {
        
        OpenFileName ofn = new OpenFileName();
        ofn.structSize = Marshal.SizeOf(ofn);
        ofn.filter = "All Files\0*.*\0\0";
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = UnityEngine.Application.dataPath;
        ofn.title = "导入CAD图";
        ofn.defExt = string.Empty;
        ofn.flags = 0x00000008;

        if (DllTest.GetOpenFileName(ofn))
        {
            try
            {
                System.IO.FileStream fs = new System.IO.FileStream(ofn.file, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.Drawing.Image img = System.Drawing.Image.FromStream(fs);

                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                
                Texture2D texture = new Texture2D(1024, 768);
                CommonUtils.SetTips(true,"加载CAD图未识别", false);
                if (ms.ToArray().Length < 6291456)
                {
                    texture.Apply();
                }

                ms.Close();
                ms.Dispose();
                fs.Close();
                fs.Dispose();
            }
            catch (Exception e)
            {
                CommonUtils.SetErrorLog("here" + e);
            }
        }
        
    }
}

public class DllTest
{
    /// <summary>
    /// CharSet.Auto and the [In, Out] class let GetOpenFileName fill the path buffers in ofn.
    /// GetOpenFileName1 only forwards to it.
    /// </summary>
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);


    public static bool GetOpenFileName1([In, Out] OpenFileName ofn)
    {
        return GetOpenFileName(ofn);
    }
}
