/*
 * Creates a UI health bar under the canvas named EnemysHealtBar and, every frame, moves it to this
 * object's screen position plus offset. Its width follows current health, read from BuildingHealth
 * when isBuild is set and from Health otherwise.
 */
using UnityEngine;

public class EnemyHealtBar : MonoBehaviour
{
    [SerializeField]
    RectTransform healtbarUI;
    Canvas canvas;
    RectTransform healthBar;

    [SerializeField]
    Vector3 offset;
    [SerializeField]
    bool isBuild;

    Camera mainCamera;
    Health health;
    BuildingHealth bHealth;

    float widthHealth;

    void Start()
    {
        canvas = getCanvasRef();


        if (isBuild)
            bHealth = GetComponent<BuildingHealth>();
        else
            health = GetComponent<Health>();


        mainCamera = Camera.main;



        InstantiateHealtBar();

        // Pixels per health point, fixed from the starting health: a bar 100 wide at 50 health
        // gives 2, so 20 health later draws it 40 wide.
        widthHealth = healthBar.rect.width / (isBuild ? bHealth.Health : health.health);
    }
    void Update()
    {
        setToScreenPoint();
        updateHealthUI();
    }




    void setToScreenPoint()
    {
        // offset is added in world space before projection, so it shifts the bar in world units
        // rather than in pixels.
        Vector3 screenPoint = mainCamera.WorldToScreenPoint(this.gameObject.transform.position + offset);

        healthBar.position = screenPoint;
    }

    void InstantiateHealtBar()
    {
        healthBar = Instantiate(healtbarUI, canvas.transform);
    }
    void updateHealthUI()
    {
        float newWidth = (isBuild ? bHealth.Health : health.health) * widthHealth;
        healthBar.sizeDelta = new Vector2(newWidth, healthBar.sizeDelta.y);
    
    }
    public void deleteBar()
    {
        Destroy(healthBar.gameObject);
    }

    public Canvas getCanvasRef()
    {
        var canvases = FindObjectsByType<Canvas>(FindObjectsSortMode.None);
        foreach (var item in canvases)
        {
            if (item.gameObject.name == "EnemysHealtBar")
            {
                return item;
            }
        }

        Debug.Log("canvas bulanamadı");
        return null;
    }

}
