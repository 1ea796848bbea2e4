/*
 * Places a downloaded sink model on the currently selected cabinet. The constructor subscribes
 * LoadWTModel to WaterTankMgr.DownloadWaterTank, so each raised id starts a download from
 * IUrl.goods_info with the id appended. When the download completes, LoadCpl locks the model's
 * size and position in its BoxData and raises it above the cabinet's origin. It then moves the
 * model back by half the depth of the first child collider whose name contains "pingbanmen",
 * copies the cabinet's rotation and parents the model to the cabinet.
 */
using UnityEngine;
using System.Collections.Generic;
using script.common;
using Alchemy;

public class WaterTankCreator
{
    Dictionary<GameObject, GameObject[]> cupBoardDic = new Dictionary<GameObject, GameObject[]>();

    public WaterTankCreator()
    {
        WaterTankMgr.DownloadWaterTank += LoadWTModel;
    }

    void LoadWTModel(int modelID)
    {
        AssetDownloadMgr.LoadModel(IUrl.goods_info + modelID, LoadCpl, null);
    }

    void LoadCpl(GameObject waterTank, object data)
    {
        waterTank.transform.rotation = Quaternion.identity;
        BoxData item = ClosetTools.GetData(waterTank);

        item.lockSizePos = true;

        GameObject cupBoard = SelectionMgr.selectedCupboard;
        Quaternion q = cupBoard.transform.rotation;

        Init_KeyPair(cupBoard);

        Vector3 cupboardPos = cupBoard.transform.position;
        BoxCollider cuptBoardBox = cupBoard.GetComponent<BoxCollider>();
        Vector3 cupboardSize = cuptBoardBox.size * 0.5f;
        Vector3 cupBoardScale = cupBoard.transform.localScale;

        BoxCollider waterTankBox = waterTank.GetComponent<BoxCollider>();
        Vector3 waterTankSize = waterTankBox.size * 0.5f;
        Vector3 waterTankScale = waterTank.transform.localScale;

        // The height added depends on the model name, 0.18 for chutai36 and 0.39 for any other, so
        // a cabinet at y 0 puts the sink at 0.18 or 0.39.
        if (waterTank.name == "chutai36")
        {
            cupboardPos.y += 0.18f;
        }
        else
        {
            cupboardPos.y += 0.39f;
        }
        
        Transform tieban = null;
        BoxCollider tiebanBox = null;
        BoxCollider[] bcs = cupBoard.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < bcs.Length; i++)
        {
            if (bcs[i].name.Contains("pingbanmen"))
            {
                tieban = bcs[i].transform;
                tiebanBox = bcs[i];
                break;
            }
        }

        
        Vector3 tiebanSize = tiebanBox.size * 0.5f;
        Vector3 tiebanScale = tieban.localScale;

        // The shift is half the panel collider's z size times its local z scale, opposite to the
        // cabinet's forward; a size.z of 0.04 with scale 1 moves the sink 0.02.
        waterTank.transform.position = cupboardPos- cupBoard.transform.forward * tiebanSize.z * tiebanScale.z;
        waterTank.transform.rotation = q;
        waterTank.transform.SetParent(cupBoard.transform);
    }

    void Init_KeyPair(GameObject cupBoard)
    {
        // The first visit for a cabinet stores an empty two-slot array; later visits destroy
        // whatever objects that array holds.
        if (!cupBoardDic.ContainsKey(cupBoard))
        {
            cupBoardDic.Add(cupBoard, new GameObject[2]);
        }
        else
        {
            foreach (GameObject item in cupBoardDic[cupBoard])
            {
                GameObject.Destroy(item);
            }
        }
    }
}
