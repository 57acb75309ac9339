/*
 * Registers cam2 or cam3 with EasyTouch when its toggle is on and removes it when off, with both
 * cameras going through AddCamera, which passes false as the second argument.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class MultiCameraUI : MonoBehaviour
{
    public Camera cam2;
    public Camera cam3;
    
    public void AddCamera2(bool value)
    {
        AddCamera(cam2, value);
    }
    public void AddCamera3(bool value)
    {
        AddCamera(cam3, value);
    }

    public void AddCamera(Camera cam, bool value)
    {
        if (value == true)
        {
            EasyTouch.AddCamera(cam,false);
        }
        else
        {
            EasyTouch.RemoveCamera(cam);
        }
    }
}
