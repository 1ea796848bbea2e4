/*
 * Links the sink panel to the worktop: UIWaterTank raises DownloadWaterTank with the catalogue id
 * of the chosen sink or hob, and WaterTankCreator downloads and places it.
 */
using System;

public static class WaterTankMgr
{
    public static Action<int> DownloadWaterTank;
}
