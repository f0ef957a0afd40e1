/*
 * Shows the claim-reward button as available only while group-completion coins are waiting,
 * checking once per frame after all updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClaimGroupRewardButtonController : MonoBehaviour {
    Button button;
    Image image;
    Text text;

    void Start()
    {
        button = GetComponent<Button>();
        image = GetComponent<Image>();
        text = GetComponentInChildren<Text>();
    }

    void LateUpdate()
    {
        // A positive coin count brings the image and text to full alpha, and zero or fewer dims
        // both to 0.3. Changes are made only when the interactable state or the image alpha is out
        // of step with the coin count.
        if (CoinManager.Instance.CoinsForCompletingLevelGroups > 0) {
            if (!button.interactable || image.color.a != 1f) {
                button.interactable = !button.interactable;

                Color imageColor = image.color;
                imageColor.a = 1f;
                image.color = imageColor;

                Color textColor = text.color;
                textColor.a = 1f;
                text.color = textColor;
            }
        } else if (CoinManager.Instance.CoinsForCompletingLevelGroups <= 0) {
            if (button.interactable || image.color.a != 0.3f) {
                button.interactable = !button.interactable;

                Color imageColor = image.color;
                imageColor.a = 0.3f;
                image.color = imageColor;

                Color textColor = text.color;
                textColor.a = 0.3f;
                text.color = textColor;
            }
        }
    }
}
