/*
 * Places one heal tile at start. It picks a random cell within the reference tilemap's cell bounds
 * and sets tileBase there on this object's own Tilemap, but only if that cell is still empty.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class RandomHeal : MonoBehaviour
{

    [SerializeField] private Tilemap tilemap;
    [SerializeField] private TileBase tileBase;
    private Tilemap mainTilemap;

    void Awake()
    {
        mainTilemap = GetComponent<Tilemap>();
    }

    void Start()
    {
        SpawnHeal();
    }

    void FixedUpdate()
    {

    }

    public void SpawnHeal()
    {
        //tilemap sınırlaını aldık
        BoundsInt bounds = tilemap.cellBounds;
        //sınırlarını aldığımız tilcinin hücre sınırlarından random bir noktadan random bir şey yaratıyoruz.
        Vector3Int randomCell = new Vector3Int(Random.Range(bounds.xMin, bounds.xMax), Random.Range(bounds.yMin, bounds.yMax), 0);

        if (mainTilemap.GetTile(randomCell) == null)
        {
            mainTilemap.SetTile(randomCell, tileBase);
        }
        else
        {
            Debug.Log("orası doluydu");
        }
    }
}
