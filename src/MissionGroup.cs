/*
 * One step of PopupMission: its main-story mission and the sub-story missions that fill it.
 */
using System.Collections.Generic;

[System.Serializable]
public class MissionGroup
{
    public List<MissionData> listMission;
}
