/*
 * Slides closet drawers in and out on UI clicks, using a static dictionary of DrawerData keyed by
 * drawer object and shared by all instances. Selection or a click creates the entry. A click flips
 * the state and installs a closure, and UpdateHdl runs every installed closure each frame, moving
 * the drawer 0.004 units along its parent's forward axis for up to 100 frames.
 */
using Alchemy;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// lerpRange counts clicks and its parity sets the state; lerpTime counts frames moved out, from 0
/// to 100.
/// </summary>
public class DrawerData
{
    public int lerpRange = 0;
    public int lerpTime = 0;
    public ClosetOpenDrawer.LerpFunc func = null;
    public DrawerState state;
    public string oldDir = null;
}


public class ClosetOpenDrawer
{
    static Dictionary<GameObject, DrawerData> drawerDataDic = new Dictionary<GameObject, DrawerData>();

    static List<GameObject> DeletePrepare = new List<GameObject>();

    GameObject curDrawer;

    public delegate void LerpFunc();

    /// <summary>
    /// Each instance subscribes to the static UI events and selection, all sharing one dictionary.
    /// </summary>
    public ClosetOpenDrawer()
    {
        UFrame.UpdateEvt += UpdateHdl;

        UI_OpenDrawer.ClickEvt += ClickOpen;
        UI_OpenDrawer.ClickAllEvt += ClickOpenAll;
        SelectionMgr.AddSelectionEvtListener(SelectedDrawer,BoxType.Drawer);
    }

    void UpdateHdl()
    {
        foreach (var drawerEvt in drawerDataDic.Values)
        {
            if(drawerEvt.func != null)
            {
                drawerEvt.func();
            }
        }

        // Destroyed drawers are removed after enumeration, and the queue is cleared so each key is
        // removed once.
        foreach (var item in DeletePrepare)
        {
            drawerDataDic.Remove(item);
        }
        DeletePrepare.Clear();

    }

    void SelectedDrawer(GameObject drawer)
    {
        curDrawer = drawer;
       if(!drawerDataDic.ContainsKey(drawer))
        {
            DrawerData dd = new DrawerData();
            drawerDataDic.Add(drawer, dd);
        }
    }

    void ClickOpen()
    {
        OpenOrClose(curDrawer);
    }


    void ClickOpenAll()
    {
        for (int i = 0; i < UI_OpenDrawer.drawerList.Count; i++)
        {
            OpenOrClose(UI_OpenDrawer.drawerList[i]);
        }
    }

    void OpenOrClose(GameObject drawer)
    {
       BoundsLine.CancelLastDraw();

        DrawerData dd = null;

        if(!drawerDataDic.ContainsKey(drawer))
        {
            drawerDataDic.Add(drawer, new DrawerData());
        }

        if(drawerDataDic.ContainsKey(drawer))
        {
            dd = drawerDataDic[drawer];

            // Example: the first click makes 1 (odd) and gives Close, which moves out along
            // forward; the second makes 2 and gives Open, which moves back.
            dd.lerpRange++;
            if(dd.lerpRange%2 == 0)
            {
                dd.state = DrawerState.Open;
            }
            else 
            {
                dd.state = DrawerState.Close;
            }
        }

        // Replaces the previous closure while keeping lerpTime, so a click mid-motion reverses
        // from where the drawer is.
        dd.func = () =>
        {

            if (!drawer)
            {
                DeletePrepare.Add(drawer);
                return;
            }

            switch (dd.state)
            {
                case DrawerState.Close:

                    // 100 frames × 0.004 moves the drawer 0.4 units in total.
                    if(dd.lerpTime<100)
                    {
                        drawer.transform.position += drawer.transform.parent.forward * 0.004f;
                        dd.lerpTime ++;
                    }
                   
                    break;
                case DrawerState.Open:

                    if(dd.lerpTime>0)
                    {
                        drawer.transform.position -= drawer.transform.parent.forward * 0.004f;
                        dd.lerpTime --;
                    }
                    break;
            }
        };
    }
}
