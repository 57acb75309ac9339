/*
 * Keeps one lazily found WaypointManager that maps each named path in pathList to its PathData for
 * lookup by name. The first read of instance runs Init, so pathList must be filled before then.
 * Unknown names give null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alrelix
{
    public class WaypointManager : MonoBehaviour
    {
        private static WaypointManager _instance;

        public static WaypointManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<WaypointManager>();
                    _instance.Init();
                }
                return _instance;
            }
        }

        public PathData selected { get; set; }

        public List<PathData> pathList = new List<PathData>();
        Dictionary<string, PathData> _pathDic;
        void Init()
        {
            GetComponent<Collider>().enabled = false;
            _pathDic = new Dictionary<string, PathData>(pathList.Count);
            for (int i = 0; i < pathList.Count; i++)
            {
                // Add throws on a repeated pathName, so every path name in pathList must be
                // unique.
                _pathDic.Add(pathList[i].pathName, pathList[i]);
            }
        }

        public PathData GetPathData(string pathName)
        {
            if (_pathDic.ContainsKey(pathName))
            {
                return _pathDic[pathName];
            }
            return null;
        }


    }
}
