/*
 * Fills one ranked row with a name, score, position and country flag. One Init overload takes an
 * avatar texture directly. The other passes a user ID to FacebookManager.LoadImgFromID and sets
 * the texture in OnDoneAvatar when the image arrives.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScoreItem : MonoBehaviour
{
    public RawImage avatar;
    public Image flagImg;
    public Sprite[] spritePosition;
    public Text textName;
    public Text textScore;
    public Text textPosition;
    public Image bgPosition;

    public void Init(Texture pAvatar, string name, string score, int position,string country)
    {
        avatar.texture = pAvatar;
        textName.text = name;
        textScore.text = score;
        textPosition.text = position.ToString();
        // Positions 1 to 3 show a badge from spritePosition (position 2 uses element 1); higher
        // positions hide it.
        if (position>3)
        {
            bgPosition.gameObject.SetActive(false);
        }
        else
        {
            bgPosition.gameObject.SetActive(true);
            bgPosition.sprite = spritePosition[position - 1];
        }
        // The flag sprite is looked up in flagAtlas by the lower-cased country string.
        flagImg.sprite = GameManager.instance.flagAtlas.GetSprite(country.ToLower());
    }

    public void Init(string userID, string name, string score, int position, string country)
    {
        textName.text = name;
        textScore.text = score;
        textPosition.text = position.ToString();
        if (position > 3)
        {
            bgPosition.gameObject.SetActive(false);
        }
        else
        {
            bgPosition.gameObject.SetActive(true);
            bgPosition.sprite = spritePosition[position - 1];
        }
        // The avatar is set later through the callback, so the old texture stays until then.
        FacebookManager.LoadImgFromID(userID, OnDoneAvatar);
        flagImg.sprite = GameManager.instance.flagAtlas.GetSprite(country.ToLower());
    }

    void OnDoneAvatar(Texture pavatar)
    {
        avatar.texture = pavatar;
    }
}
