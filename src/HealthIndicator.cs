using UnityEngine;

public class HealthIndicator : MonoBehaviour
{
    [SerializeField]HealthImage[] healthImage;
    int lastActiveImageIndex;
    int LastActiveImageIndex
    {
        get { return lastActiveImageIndex; }
        // Out-of-range values are dropped, so the index stays within 0..Length-1. Damage at 0
        // disables image 0 again, and a heal at the last index re-enables it.
        set 
        {
            if (value >= healthImage.Length || value < 0)
                return;
            lastActiveImageIndex = value; 
        }
    }


    void Start()
    {
        HealthManager hm = Singleton<HealthManager>.Instance;
        LastActiveImageIndex = healthImage.Length-1;
        hm.OnDamaged.AddListener(OnDamagedHandler);
        hm.OnHealed.AddListener(OnHealedHandler);
    }


    void OnDamagedHandler()
    {
        // Damage disables and then steps down, while a heal steps up from a shown image and then
        // enables, so both address the same image; once image 0 is hidden, a heal shows it again.
        healthImage[LastActiveImageIndex].Disable();
        LastActiveImageIndex--;
    }


    void OnHealedHandler()
    {
        if (healthImage[LastActiveImageIndex].GetComponent<SpriteRenderer>().enabled)
            LastActiveImageIndex++;
        healthImage[LastActiveImageIndex].Enable();
    }
}
