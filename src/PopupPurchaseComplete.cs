/*
 * Shows a purchase-complete popup. Init or Init1 activates it, grows modelView from zero to a
 * scale of 200 over half a second, spawns a 3D model from the GamePool pool under modelView,
 * places it and sets a rich-text message. Both entry points keep the spawned model in obj and move
 * its MeshRenderer to the UI sorting layer so it draws with the popup. OnClose reverses that
 * sorting change, returns obj to the pool and hides the popup, so it has to follow one of the Init
 * calls. Init chooses by ShopItem.ItemType and Init1 by an integer code, with the same model,
 * transform and text for each branch.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPurchaseComplete : MonoBehaviour
{
    /// <summary>
    /// Parent of every spawned model and the target of the scale tween, so a model's own localScale
    /// (1, 0.8, 0.7 or 0.4) multiplies the 200 that this transform reaches.
    /// </summary>
    public Transform modelView;
    public Text textDes;

    /// <summary>
    /// The model spawned by the latest Init or Init1 call, kept so that OnClose can reset its
    /// sorting and despawn it.
    /// </summary>
    private Transform obj;

    public void Init(ShopItem.ItemType pType)
    {
        gameObject.SetActive(true);

        // Starting from zero makes the tween grow the model in from nothing each time the popup
        // opens, even after an earlier tween left modelView at 200.
        modelView.localScale = Vector3.zero;
        LeanTween.scale(modelView.gameObject, new Vector3(200, 200, 200), 0.5f);

        switch (pType)
        {
            case ShopItem.ItemType.DOG_PACK:
                // The model is spawned with modelView as parent, and the next three lines set its
                // local position, rotation and scale outright, so the result does not depend on
                // the transform the pooled object had before.
                obj = MyPool.SpawnObj("GamePool", "DogModel", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one;
                // The text uses Unity rich text: the size tag enlarges only the first line, and
                // the line break starts the line naming the item.
                textDes.text = "<size=35>Congratulation!</size>\nYou got the cute dogs.";
                break;
            case ShopItem.ItemType.START_PACK:
                obj = MyPool.SpawnObj("GamePool", "ModelCaptain", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                // Guardian models are shown at 0.8 of modelView's scale, girl models at 0.4 and
                // guns at 0.7, against 1 for the dogs.
                obj.localScale = Vector3.one * .8f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Captain Z guardian.";
                break;
            case ShopItem.ItemType.ADVANCE_PACK:
                obj = MyPool.SpawnObj("GamePool", "ModelThunder", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .8f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Black Thunder guardian.";
                break;
            case ShopItem.ItemType.AUTO_PACK:
                // The gun model shown depends on GameManager.instance.gunPackLevel at the time of
                // the call, and only levels 1, 2 and 3 spawn a model.
                if (GameManager.instance.gunPackLevel == 1)
                {
                    obj = MyPool.SpawnObj("GamePool", "GunModel1", modelView);
                    textDes.text = "<size=35>Congratulation!</size>\nYou got the Mini Gun Lv.1";
                }
                else if (GameManager.instance.gunPackLevel == 2)
                {
                    obj = MyPool.SpawnObj("GamePool", "GunModel2", modelView);
                    textDes.text = "<size=35>Congratulation!</size>\nYou got the Mini Gun Lv.2";
                }
                else if (GameManager.instance.gunPackLevel == 3)
                {
                    obj = MyPool.SpawnObj("GamePool", "GunModel3", modelView);
                    textDes.text = "<size=35>Congratulation!</size>\nYou got the Mini Gun Lv.3";
                }
                // All three gun levels share this placement: the gun is shifted left and up inside
                // modelView, while the other items sit at its origin.
                obj.localPosition = new Vector3(-.5f, .7f, 0);
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .7f;
                break;
            case ShopItem.ItemType.GIRL_PACK1:
                obj = MyPool.SpawnObj("GamePool", "ModelGirl1", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .4f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Jennifer guardian.";
                break;
            case ShopItem.ItemType.GIRL_PACK2:
                obj = MyPool.SpawnObj("GamePool", "ModelGirl2", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .4f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Scarlett guardian.";
                break;
            case ShopItem.ItemType.GIRL_PACK3:
                obj = MyPool.SpawnObj("GamePool", "ModelGirl3", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .4f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Valentine guardian.";
                break;
        }

        // Moving the mesh to the UI sorting layer with order 3 lets the 3D model draw in the
        // popup's layer. Only the MeshRenderer on the spawned root changes, and its children keep
        // their own settings.
        obj.GetComponent<MeshRenderer>().sortingLayerName = "UI";
        obj.GetComponent<MeshRenderer>().sortingOrder = 3;
    }

    public void OnClose()
    {
        // The sorting change from Init is set back to the Default layer and order 1 before
        // despawning, so the object goes back to the pool with those values.
        obj.GetComponent<MeshRenderer>().sortingLayerName = "Default";
        obj.GetComponent<MeshRenderer>().sortingOrder = 1;
        MyPool.DespawnObj("GamePool", obj);

        // Deactivation comes last. modelView keeps its scale of 200 until the next Init sets it
        // back to zero.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same flow as Init but keyed by an integer. Codes 13, 14, 15, 16, 19, 20 and 21 select the
    /// same model, transform and text as Init's dog, Captain Z, Black Thunder, gun, Jennifer,
    /// Scarlett and Valentine branches.
    /// </summary>
    public void Init1(int type)
    {
        gameObject.SetActive(true);

        modelView.localScale = Vector3.zero;
        LeanTween.scale(modelView.gameObject, new Vector3(200, 200, 200), 0.5f);

        switch (type)
        {
            case (int)ShopItem.ItemType.DOG_PACK:
                obj = MyPool.SpawnObj("GamePool", "DogModel", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the cute dogs.";
                break;

            case (int)ShopItem.ItemType.START_PACK:
                obj = MyPool.SpawnObj("GamePool", "ModelCaptain", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .8f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Captain Z guardian.";
                break;

            case (int)ShopItem.ItemType.ADVANCE_PACK:
                obj = MyPool.SpawnObj("GamePool", "ModelThunder", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .8f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Black Thunder guardian.";
                break;
            case (int)ShopItem.ItemType.AUTO_PACK:
                // The same gunPackLevel lookup as in Init, with the same shared gun placement
                // after the chain.
                if (GameManager.instance.gunPackLevel == 1)
                {
                    obj = MyPool.SpawnObj("GamePool", "GunModel1", modelView);
                    textDes.text = "<size=35>Congratulation!</size>\nYou got the Mini Gun Lv.1";
                }
                else if (GameManager.instance.gunPackLevel == 2)
                {
                    obj = MyPool.SpawnObj("GamePool", "GunModel2", modelView);
                    textDes.text = "<size=35>Congratulation!</size>\nYou got the Mini Gun Lv.2";
                }
                else if (GameManager.instance.gunPackLevel == 3)
                {
                    obj = MyPool.SpawnObj("GamePool", "GunModel3", modelView);
                    textDes.text = "<size=35>Congratulation!</size>\nYou got the Mini Gun Lv.3";
                }
                obj.localPosition = new Vector3(-.5f, .7f, 0);
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .7f;
                break;

            case (int)ShopItem.ItemType.GIRL_PACK1:
                obj = MyPool.SpawnObj("GamePool", "ModelGirl1", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .4f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Jennifer guardian.";
                break;

            case (int)ShopItem.ItemType.GIRL_PACK2:
                obj = MyPool.SpawnObj("GamePool", "ModelGirl2", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .4f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Scarlett guardian.";
                break;

            case (int)ShopItem.ItemType.GIRL_PACK3:
                obj = MyPool.SpawnObj("GamePool", "ModelGirl3", modelView);
                obj.localPosition = Vector3.zero;
                obj.localEulerAngles = Vector3.zero;
                obj.localScale = Vector3.one * .4f;
                textDes.text = "<size=35>Congratulation!</size>\nYou got the Valentine guardian.";
                break;
        }

        // The same UI sorting change as in Init, which OnClose reverts.
        obj.GetComponent<MeshRenderer>().sortingLayerName = "UI";
        obj.GetComponent<MeshRenderer>().sortingOrder = 3;
    }
}
