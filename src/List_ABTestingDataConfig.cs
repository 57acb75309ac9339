/*
 * The JSON wrapper of one balance list, as exported and as read back from remote config.
 */
using System.Collections.Generic;

[System.Serializable]
public class List_ABTestingDataConfig<T>
{
    public List<T> list_DataConfig;
}
