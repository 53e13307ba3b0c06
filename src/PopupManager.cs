/*
 * Mounts a GameObject as a popup under a parent, the first UIRoot by default, resetting its local
 * transform and activating it. A modal popup gets a BoxCollider the size of the real screen, which
 * blocks touches behind it. An overlay popup also gets an "overlay" sprite from the Common atlas.
 * RemovePopup either destroys a popup or only deactivates it.
 */
using UnityEngine;

/// <summary>
/// PopupManager
/// </summary>
public class PopupManager
{
    public static void AddPopup(GameObject popup, bool isModal = true, bool isOverlay = false, Transform parent = null, bool uiBlackClose = false)
    {
        if (parent == null && UIRoot.list.Count > 0)
        {
            parent = UIRoot.list[0].transform;
        }

        if (parent == null || popup == null)
        {
            return;
        }

        popup.transform.parent = parent;
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = Vector3.zero;
        popup.transform.localRotation = Quaternion.identity;

        if (!popup.activeSelf)
        {
            popup.SetActive(true);
        }

        if (isModal)
        {
            var collider = popup.AddComponent<BoxCollider>();
            collider.size = new Vector3(Config.RealWidth, Config.RealHeight, 0);

            // When the popup's world y is not 0, the collider center moves down by half the screen
            // height.
            if (popup.transform.position.y != 0)
            {
                collider.center = new Vector3(0, -Config.RealHeight / 2f, 0);
            }

            if (uiBlackClose)
            {
                // The modal collider is the backdrop: a tap on it closes the popup.
                UIEventListener.Get(popup).onClick = delegate { RemovePopup(popup); };
            }
        }

        if (isOverlay)
        {
            UIAtlas atlas = AssetManager.LoadAtCommon("Common", typeof(UIAtlas)) as UIAtlas;
            var sprite = NGUITools.AddSprite(popup, atlas, "overlay");
            // The overlay is 10 pixels larger than the screen in each dimension, so a 1280-wide
            // screen gives 1290; depth 0 places it low in the widget order.
            sprite.width = (int)Config.RealWidth + 10;
            sprite.height = (int)Config.RealHeight + 10;
            sprite.depth = 0;

            if (popup.transform.position.y != 0)
            {
                sprite.transform.localPosition = new Vector3(0, -sprite.height / 2f, 0);
            }
        }
    }

    public static void RemovePopup(GameObject popup, bool isDestroy = true)
    {
        if (popup == null)
        {
            return;
        }

        if (isDestroy)
        {
            GameObject.Destroy(popup);
        }
        else
        {
            // Deactivating keeps the object so a later AddPopup call can reactivate it.
            popup.SetActive(false);
        }
    }
}
