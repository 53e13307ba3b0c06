/*
 * Shows a single image in a popup, with its close button kept at the image's top-right corner.
 * Show reuses one static instance and creates and opens it only the first time. It then stores the
 * image name and handler and calls InvalidNow. CommitData loads the texture by name from the
 * "Image" sprite path. Closing calls the handler with an empty string and null before removing the
 * popup.
 */
using UnityEngine;

public class ImagePopup : UIAutoCommitBehaviour
{
	private static ImagePopup mInstance = null;

	private TypeEventHandler Handler;
	private UITexture mImage;
	private string ImageName;
	private UIButton mCloseButton;

	protected override void Start()
	{
		mImage = UnityHelper.Get<UITexture>(transform, "Image");
		mCloseButton = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(mCloseButton.onClick, OnClickClose);

		base.Start();
	}

	private void OnClickClose()
	{
		Close();
	}

	private void Open()
	{
		if (Config.IsHideNewModules)
		{
			return;
		}

		PopupManager.AddPopup(gameObject, true, true);
	}

	private void Close()
	{
		if (Handler != null)
		{
			Handler(string.Empty, null);
		}

		PopupManager.RemovePopup(gameObject, true);
	}

    protected override void CommitData()
    {

        mImage.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Image", ImageName));

        // The button sits 35 units inside the top-right corner: an image at (0,0) with width 400
        // and height 300 puts it at (165,115).
        mCloseButton.transform.localPosition = new Vector3(mImage.transform.localPosition.x + mImage.width / 2 - 35, mImage.transform.localPosition.y + mImage.height / 2 - 35, 0);
    }

    public static void Show(string imageName = "", TypeEventHandler handler = null)
    {
        if (mInstance == null)
        {
            GameObject mPrefab = AssetManager.LoadAtControls("ImagePopup");
            GameObject obj = Instantiate(mPrefab) as GameObject;

            mInstance = obj.GetComponent<ImagePopup>();

            mInstance.Open();
        }

        mInstance.Handler = handler;
        mInstance.ImageName = imageName;
        mInstance.InvalidNow();
    }
}
