/*
 * Puts the _sprite entry at index into the Image on this object and, when asked, resizes the Image
 * to that sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteChangeController : MonoBehaviour {

    public Sprite[] _sprite;

    public void SetSprite(int index, bool isSetNativeSize)
    {
        this.GetComponent<Image>().sprite = _sprite[index];
        
        if (isSetNativeSize)
            this.GetComponent<Image>().SetNativeSize();
    }
}
