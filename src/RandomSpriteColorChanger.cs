/*
 * Periodically recolours every child renderer by fading a pool of material copies towards random
 * shades of the palette hues. Start builds the pool, with HueVariationMultiplier copies of each
 * palette colour, and gives each child a random copy. Update runs the fade and, on a timer, starts
 * RandomizeAndAssignMaterials, which picks new targets, swaps child materials one renderer per
 * frame and then starts the next fade. The changingMaterials flag keeps a second swap coroutine
 * from starting while one is still running.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSpriteColorChanger : MonoBehaviour
{
    [SerializeField] List<Color> colorPalette;
    [SerializeField] float changeDuration;
    [SerializeField] float changeFrequency;

    bool changing = false;

    [SerializeField] Material baseMaterial;
    List<MaterialData> materialDataList;

    bool changingMaterials = false;
    [Range(0f, 1f)]
    [SerializeField] float minSaturation = 0.6f;
    [Range(0f, 1f)]
    [SerializeField] float maxSaturation = 0.8f;
    [Range(0f, 1f)]
    [SerializeField] float minValue = 0.5f;
    [Range(0f, 1f)]
    [SerializeField] float maxValue = 0.8f;
    /// <summary>
    /// Starting at float.MinValue makes the timer check in Update pass on the first frame, so
    /// recolouring begins at once.
    /// </summary>
    float lastChangedAt = float.MinValue;
    [SerializeField] int HueVariationMultiplier = 1;

    void Start()
    {
        materialDataList = new List<MaterialData>();

        for (int i = 1; i <= HueVariationMultiplier; i++)
        {
            foreach (Color color in this.colorPalette)
            {
                Material material = new Material(baseMaterial);
                material.color = color;

                MaterialData materialData = new MaterialData();
                materialData.Material = material;
                materialData.Material.SetFloat("_EnableEdgeLight", 0);
                materialData.AfterChangeColor = color;
                materialData.BeforeChangeColor = color;
                materialData.BaseColor = color;
                materialDataList.Add(materialData);
            }
        }

        AssignRandomMaterialsToChildren();
    }

    void Update()
    {
        // Changing
        if (changing)
        {
            // With changeDuration 2 and one second elapsed the ratio is 0.5; it is clamped to 1 on
            // the last frame so every material ends exactly on its target.
            float ratio = (Time.time - lastChangedAt) / changeDuration;
            if (ratio >= 1)
            {
                changing = false;
                ratio = 1;
            }

            foreach (var materialData in materialDataList)
            {
                materialData.Material.color = Color.Lerp(materialData.BeforeChangeColor, materialData.AfterChangeColor, ratio);
            }
        }

        // The interval counts from the start of the previous fade, so a changeFrequency shorter
        // than changeDuration starts a new pick mid-fade, using the half-blended colours as the
        // new start.
        if (!changingMaterials && Time.time >= lastChangedAt + changeFrequency)
        {
            changingMaterials = true;
            StartCoroutine(RandomizeAndAssignMaterials(materialDataList));
        }
    }

    IEnumerator<object> RandomizeAndAssignMaterials(List<MaterialData> materialDataList)
    {
        foreach (var materialData in materialDataList)
        {
            materialData.BeforeChangeColor = materialData.Material.color;
            // BaseColor is updated by ref to the palette colour just picked, which the next pick
            // then excludes; MaterialData being a class lets its field be passed by ref from the
            // loop variable.
            materialData.AfterChangeColor = GetRandomColorFromPallete(ref materialData.BaseColor);
        }

        // Yielding the nested enumerator makes this coroutine wait until every renderer has been
        // reassigned before the fade and the timer restart.
        yield return AssignMaterialsToChildren();

        changing = true;
        lastChangedAt = Time.time;
        changingMaterials = false;
    }

    void AssignRandomMaterialsToChildren()
    {
        Renderer[] childRenderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in childRenderers)
        {
            renderer.material = materialDataList.GetRandom().Material;
        }
    }

    IEnumerator<object> AssignMaterialsToChildren()
    {
        Renderer[] childRenderers = GetComponentsInChildren<Renderer>();

        foreach (Renderer renderer in childRenderers)
        {
            // Only materials whose start colour matches the renderer's current colour are
            // candidates, so the swap shows no jump and the fade afterwards makes the visible
            // change.
            var filteredMaterials = materialDataList.FindAll((x) => x.BeforeChangeColor == renderer.material.color);
            MaterialData newMaterial = filteredMaterials.GetRandom();

            renderer.material = newMaterial.Material;
            yield return null;
        }
    }

    /// <summary>
    /// Picks a palette colour other than the one passed in when there is another, and passes the
    /// pick back out.
    /// </summary>
    Color GetRandomColorFromPallete(ref Color ignoreColorOutput)
    {
        if (colorPalette.Count == 0)
            return Color.white;

        Color ignoreColor = ignoreColorOutput;
        List<Color> filteredColors = this.colorPalette.FindAll((x) => x != ignoreColor);
        if (filteredColors.Count == 0)
            filteredColors = this.colorPalette;
        Color color = filteredColors.GetRandom();
        ignoreColorOutput = color;
        // Only the hue of the pick survives; with the defaults a pure red entry becomes hue 0 with
        // saturation from 0.6 to 0.8 and value from 0.5 to 0.8.
        Color.RGBToHSV(color, out float H, out float S, out float V);
        return Random.ColorHSV(H, H, minSaturation, maxSaturation, minValue, maxValue);
    }


    private class MaterialData
    {
        public Material Material;
        public Color BeforeChangeColor;
        public Color AfterChangeColor;
        public Color BaseColor;
    }
}
