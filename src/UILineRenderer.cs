using UnityEngine;
using UnityEngine.UI;

public class UILineRenderer : MonoBehaviour
{
    public GameObject prefab;
    public Color color;
    public float width;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetPosition() { 
    
    }

    public void DrawLine(Vector2 v1, Vector2 v2) { 
        //create parent game object
        //link them as child and parent

        GameObject line = Instantiate(prefab, v2, Quaternion.identity);
        line.transform.SetParent(transform, false);

        //distance between 2 position vector
        Vector2 distance = v2 - v1;

        //set size of the line
        RectTransform rt = line.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(distance.magnitude / line.GetComponent<Image>().canvas.scaleFactor, width);
        rt.pivot = new Vector2(0, 0.5f);

        //set rotation
        //return value from Atan - tangent of specified numnber
        //Rad 2 degree
        float angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;

        rt.SetPositionAndRotation(v1, Quaternion.Euler(0, 0, angle));

     }
}
