/*
 * Two static passes over a module's rendered boards. FixUV loads a texture for each renderer,
 * named after the digits in its material name, and replaces every mesh's UVs with a planar
 * projection of vertex positions. FixModule2 finds each board's BoxData under the module in
 * ClosetTools.dicClosets and wraps the board in a scale parent. It rescales that parent so the
 * board matches its recorded size, moves it back toward the recorded position when it drifts more
 * than 0.0001, and then releases the parent.
 */
using Alchemy;
using System.Text.RegularExpressions;
using UnityEngine;

public class FixModuleAttribute
{
    //安装木皮纹理
    public static void FixUV(GameObject module)
    {
        MeshRenderer[] mrs = module.GetComponentsInChildren<MeshRenderer>();
        MeshFilter[] mfs = module.GetComponentsInChildren<MeshFilter>();
        foreach (var mr in mrs)
        {
            // Every non-digit is stripped from the material name, and "objT/mat" plus the digits
            // is loaded. Reading mr.material makes Unity create a per-renderer material instance.
            string nub = Regex.Replace(mr.material.name, "[^0-9]+", string.Empty);
            mr.material.mainTexture = Resources.Load("objT/mat" + nub) as Texture2D;
        }
        for (int i = 0; i < mfs.Length; i++)
        {
            MeshFilter filter = mfs[i];
            Vector2[] uvs = filter.mesh.uv;
            Vector3 size = filter.mesh.bounds.size;
            // u is vertex x and v is vertex y or z, whichever bounds axis is larger, in mesh
            // units. Example: bounds 0.6 × 0.018 × 0.4 uses z.
            bool selectYZ = size.y > size.z ? true : false;
            for (int j = 0; j < filter.mesh.uv.Length; j++)
            {
                Vector3 vertices = filter.mesh.vertices[j];
                uvs[j] = new Vector2(vertices.x, selectYZ ? vertices.y : vertices.z);
            }
            filter.mesh.uv = uvs;
        }
    }

    public static void FixModule2(GameObject module)
    {
        MeshRenderer[] mrs = module.GetComponentsInChildren<MeshRenderer>();
        // Both lookups index directly, so a module or renderer object without an entry throws.
        BoxData data = ClosetTools.dicClosets[module];

        foreach (var mr in mrs)
        {

            BoxData boardData = data.boards[mr.gameObject];
            Vector3 boardOriPos = boardData.befScalePos;

            MinAxis minAxis = ClosetTools.GetMinAxisOfBoard(mr.bounds.size);

            GameObject tempfatherBox = ClosetTools.SetScaleParent(boardData.box, true);//设置缩放父物体
            Vector3 tempfatherBoxLocalScale = tempfatherBox.transform.localScale;
            Vector3 tempNewpos = boardData.oriSize;

            switch (minAxis)
            {
                // Only the board's thin axis is changed: the parent's scale is set to oriSize /
                // current rendered size. Example: 0.018 / 0.036 = 0.5.
                case MinAxis.XAxis: tempfatherBoxLocalScale.x = boardData.oriSize.x / mr.bounds.size.x; break;
                case MinAxis.YAxis: tempfatherBoxLocalScale.y = boardData.oriSize.y / mr.bounds.size.y; break;
                case MinAxis.ZAxis: tempfatherBoxLocalScale.z = boardData.oriSize.z / mr.bounds.size.z; break;
            }
            // The size difference is measured before the new parent scale is applied.
            tempNewpos -= boardData.box.GetComponent<MeshRenderer>().bounds.size;
            tempfatherBox.transform.localScale = tempfatherBoxLocalScale;

            float xOffset = boardOriPos.x - tempfatherBox.transform.position.x;
            float yOffset = boardOriPos.y - tempfatherBox.transform.position.y;
            float zOffset = boardOriPos.z - tempfatherBox.transform.position.z;

            // On the thin axis the box itself is moved by the size difference. On other axes the
            // parent's scale is reduced by twice the offset over the board's unscaled length, and
            // the parent is put back at befScalePos. Example: offset 0.01, length 1 gives −0.02.
            if (Mathf.Abs(xOffset) > 0.0001f)
            {
                Vector3 tempBoxPos = boardData.box.transform.position;
                if (minAxis == MinAxis.XAxis)
                {
                    tempBoxPos.x -= tempNewpos.x;
                    boardData.box.transform.position = tempBoxPos;
                }
                else
                {
                    Vector3 tempfatherNewScale = tempfatherBox.transform.localScale;
                    float boardSizeX = mr.bounds.size.x / tempfatherNewScale.x;

                    tempfatherNewScale.x -= (xOffset*2) / boardSizeX;
                    tempfatherBox.transform.localScale = tempfatherNewScale;

                    tempfatherBox.transform.position = boardData.befScalePos;
                }
            }
            if (Mathf.Abs(yOffset) > 0.0001f)
            {
                Vector3 tempBoxPos = boardData.box.transform.position;
                if (minAxis == MinAxis.YAxis)
                {
                    tempBoxPos.y -= tempNewpos.y;
                    boardData.box.transform.position = tempBoxPos;
                }
                else
                {
                    Vector3 tempfatherNewScale = tempfatherBox.transform.localScale;
                    float boardSizeX = mr.bounds.size.y / tempfatherNewScale.y;

                    tempfatherNewScale.y -= (yOffset * 2) / boardSizeX;
                    tempfatherBox.transform.localScale = tempfatherNewScale;

                    tempfatherBox.transform.position = boardData.befScalePos;
                }
            }

            if (Mathf.Abs(zOffset) > 0.0001f)
            {
                Vector3 tempBoxPos = boardData.box.transform.position;
                if (minAxis == MinAxis.ZAxis)
                {
                    tempBoxPos.z -= tempNewpos.z;
                    boardData.box.transform.position = tempBoxPos;
                }
                else
                {
                    Vector3 tempfatherNewScale = tempfatherBox.transform.localScale;
                    float boardSizeX = mr.bounds.size.z / tempfatherNewScale.z;

                    tempfatherNewScale.z -= (zOffset * 2) / boardSizeX;
                    tempfatherBox.transform.localScale = tempfatherNewScale;

                    tempfatherBox.transform.position = boardData.befScalePos;
                }
            }
            // The scale parent is released after every axis has been handled.
            ClosetTools.SetScaleParent(tempfatherBox, false);

        }

    }
}
