/*
 * Toggles EasyTouch's 3D pick mask for layers 8, 9 and 10, and its auto-select and
 * auto-update-picked-object settings, from UI toggles. Each layer method reads the current mask,
 * sets or clears only its own bit and writes the mask back, so the other layers keep their state.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class MultiLayerUI : MonoBehaviour
{
    public void SetAutoSelect(bool value)
    {
        EasyTouch.SetEnableAutoSelect(value);
    }
    
    public void SetAutoUpdate(bool value)
    {
        EasyTouch.SetAutoUpdatePickedObject(value);
    }
    
    public void Layer1(bool value)
    {
        LayerMask maskLayer = EasyTouch.Get3DPickableLayer();

        if (value == true)
        {
            maskLayer = maskLayer | 1<<8;
        }
        else
        {
            // Clearing works by De Morgan: ~(~mask | bit) equals mask & ~bit, so with bits 8 to 10
            // set (0b11100000000) and bit 8 cleared the result is 0b11000000000.
            maskLayer = ~maskLayer;
            maskLayer = ~(maskLayer | 1<<8);
        }
        
        EasyTouch.Set3DPickableLayer(maskLayer);
    }
    
    public void Layer2(bool value)
    {
        LayerMask maskLayer = EasyTouch.Get3DPickableLayer();

        if (value == true)
        {
            maskLayer = maskLayer | 1<<9;
        }
        else
        {
            maskLayer = ~maskLayer;
            maskLayer = ~(maskLayer | 1<<9);
        }
        
        EasyTouch.Set3DPickableLayer(maskLayer);
    }
    
    public void Layer3(bool value)
    {
        LayerMask maskLayer = EasyTouch.Get3DPickableLayer();

        if (value == true)
        {
            maskLayer = maskLayer | 1<<10;
        }
        else
        {
            maskLayer = ~maskLayer;
            maskLayer = ~(maskLayer | 1<<10);
        }
        
        EasyTouch.Set3DPickableLayer(maskLayer);
    }
}
