/*
 * Dims and disables the claim button while the CoinManager has no passive reward ready, and
 * brightens it when one is; LateUpdate checks every frame but only touches the button when its
 * interactable flag or image alpha differs from the target state.
 */
using UnityEngine;
using UnityEngine.UI;


public class ClaimPassiveRewardButtonController : MonoBehaviour 
{
    Button button;
    Image image;
    Text text;

	private void Start()
	{
        button = GetComponent<Button>();
        image = GetComponent<Image>();
        text = GetComponentInChildren<Text>();
	}

	private void LateUpdate()
	{
        if (Singleton<CoinManager>.Instance.IsPassiveRewardReadyToClaim() &&
            (!button.interactable || image.color.a != 1f))
        {
            // Flips interactable rather than assigning it, then sets the image and child text
            // alpha to 1.
            button.interactable = !button.interactable;
            Color col = image.color;
            col.a = 1f;
            image.color = col;
            col = text.color;
            col.a = 1f;
            text.color = col;
        }
        else if (!Singleton<CoinManager>.Instance.IsPassiveRewardReadyToClaim() &&
            (button.interactable || image.color.a != 0.3f))
        {
            // The dimmed state writes alpha 0.3 to image and text, the same value the exact check
            // above compares against.
            button.interactable = !button.interactable;
            Color col = image.color;
            col.a = 0.3f;
            image.color = col;
            col = text.color;
            col.a = 0.3f;
            text.color = col;
        }
	}
}
