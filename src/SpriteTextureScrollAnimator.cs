using UnityEngine;

public class SpriteTextureScrollAnimator : MonoBehaviour
{
    #region fields

    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private float speed;


    private Material material;
    private float currentScroll;


    #endregion


    #region methods

    // Use this for initialization
    void Start ()
    {
        // Reading .material gives this renderer its own material instance, so the scroll does not
        // change other sprites that share the material.
        material = spriteRenderer.material;
        material.color = spriteRenderer.color;
    }

	// Update is called once per frame
	void Update ()
    {

        //scrolls the texture of the sprite's material vertically
        //to make it look like it is continuously animating
        currentScroll += speed * Time.deltaTime;
        spriteRenderer.material.mainTextureOffset = new Vector2(0.0f, -currentScroll);

    }

    #endregion
}
