/*
 * One named waypoint path of WaypointManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alrelix
{
    [System.Serializable]
    public class PathData
    {
        public string pathName;
        public List<Vector3> linePoints = new List<Vector3>();
    }
}
