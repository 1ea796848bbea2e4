/*
 * Loads three brick configuration tables, deserialized with protobuf-net from StreamingAssets
 * files, and serves their entries by index; LoadAllData has to run before any getter is used.
 */
using System.IO;
using UnityEngine;
using comm_deploy;

/// <summary>
/// 数据加载器
/// </summary>
public class LoadDataManager:Singleton<LoadDataManager>
{
    //配置列表
    public ITEM_SINGLEBRICK_ARRAY ItemSingleConfig;

    public ITEM_DOUBLEBRICK_ARRAY ItemDoublekConfig;

    public ITEM_MULTIBRICK_ARRAY ItemMultiConfig;


    /// <summary>
    /// 读取数据文件，加载砌块配置
    /// </summary>
    public void LoadAllData()
    {
        //配置数据
        ItemSingleConfig = ReadOneDataConfig<ITEM_SINGLEBRICK_ARRAY>("item_singleBrick");
        ItemDoublekConfig = ReadOneDataConfig<ITEM_DOUBLEBRICK_ARRAY>("item_doublebrick");
        ItemMultiConfig = ReadOneDataConfig<ITEM_MULTIBRICK_ARRAY>("item_multiBrick");
    }

    private T ReadOneDataConfig<T>(string FileName)
    {
        // A missing file yields default(T), leaving that table unset.
        FileStream fileStreamConfig = GetDataFileStream(FileName);
        if (fileStreamConfig != null)
        {
            T DataConfig = ProtoBuf.Serializer.Deserialize<T>(fileStreamConfig);
            fileStreamConfig.Close();
            return DataConfig;
        }
        return default(T);
    }

    private FileStream GetDataFileStream(string fileName)
    {
        string infoPath = GetDataConfigPath(fileName);
        if (File.Exists(infoPath))
        {
            FileStream fileInfo = new FileStream(infoPath, FileMode.Open, FileAccess.Read);
            return fileInfo;
        }
        return null;
    }

    private string GetDataConfigPath(string fileName)
    {
        // Example: item_singleBrick resolves to streamingAssetsPath followed by
        // /Data/item_singleBrick.data.
        return Application.streamingAssetsPath + "/Data/" + fileName + ".data";
    }

    #region 获取砌块类型

    /// <summary>
    /// 获取单层砌块
    /// </summary>
    public ITEM_SINGLEBRICK GetSingleConfig(int m_id)
    {
        // m_id is used directly as the index into items, so it must be in range; the double and
        // multi getters below work the same way.
        return ItemSingleConfig.items[m_id];
    }

    /// <summary>
    /// 获取双层砌块
    /// </summary>
    public ITEM_DOUBLEBRICK GetDoubleConfig(int m_id)
    {
        return ItemDoublekConfig.items[m_id];
    }

    /// <summary>
    /// 获取多层砌块
    /// </summary>
    public ITEM_MULTIBRICK GetMultiConfig(int m_id)
    {
        return ItemMultiConfig.items[m_id];
    }
    #endregion
}
