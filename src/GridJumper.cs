/*
 * Covers the background with two stacked copies of the grid prefab, each sized from the camera
 * view, and moves both up or down in whole grid heights as the object tagged ObjectLift changes
 * height.
 */
using UnityEngine;


public class GridJumper : MonoBehaviour 
{
    Transform objectLift;

    Transform[] gridImages;
    
    Vector3 gridSize;
    /// <summary>
    /// -1 so the first call at a non-negative lift height always places the copies.
    /// </summary>
    int currentOffset = -1;




    void Start()
    {
        objectLift = GameObject.FindGameObjectWithTag(Tags.ObjectLift).transform;
        CreateGridImages();   
    }


    void CreateGridImages()
    {
        gridImages = new Transform[2]
        {
            Instantiate(Prefabs.GridImage, transform).transform, 
            Instantiate(Prefabs.GridImage, transform).transform
        };
        gridImages[0].name = "GridImage0";
        gridImages[1].name = "GridImage1";

        gridSize = GetGridSize();
        gridImages[0].transform.localScale = gridSize;
        gridImages[1].transform.localScale = gridSize;    
        // Reading material gives image 0 its own instance, which image 1 then shares; the texture
        // scale equal to the size repeats the texture that many times across each copy.
        Material mat = gridImages[0].GetComponent<MeshRenderer>().material;
        mat.mainTextureScale = gridSize;
        gridImages[1].GetComponent<MeshRenderer>().material = mat;
        PositionGridImages();    
    }


    Vector3 GetGridSize()
    {
        // Doubles the world position of viewport point (1,1) and rounds up to an even whole
        // number: x 3.2 gives ceil(6.4)=7, plus 7%2=1, so 8; x 2.8 gives 6.
        Vector3 rightDownCornerWorldPosition = Camera.main.ViewportToWorldPoint(Vector2.one);
        rightDownCornerWorldPosition.x = Mathf.Ceil(rightDownCornerWorldPosition.x * 2);
        rightDownCornerWorldPosition.x += rightDownCornerWorldPosition.x % 2;
        rightDownCornerWorldPosition.y = Mathf.Ceil(rightDownCornerWorldPosition.y * 2);
        rightDownCornerWorldPosition.y += rightDownCornerWorldPosition.y % 2;
        rightDownCornerWorldPosition.z = 1;
        return rightDownCornerWorldPosition;
    }


    void PositionGridImages()
    {        
        // Integer division picks the grid-height band the lift is in: lift y 25 with grid height
        // 12 gives 2, placing the copies at 24 and 36; they move only when the band changes.
        int yCoefficient = (int)objectLift.transform.position.y/(int)gridSize.y;
        if (yCoefficient == currentOffset)
            return;

        currentOffset = yCoefficient;
        gridImages[0].localPosition = Vector2.up * gridSize.y * yCoefficient;
        gridImages[1].localPosition = Vector2.up * gridSize.y * (yCoefficient+1);

    }


    void Update()
    {
        PositionGridImages();
    }

}
