using UnityEngine;

/// <summary>
/// Keeps the camera at z -10 so 2D sprites at z near 0 stay in front of it.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    //This is just a camera that follows the player around the map

    [SerializeField] private GameObject Player;

    private Vector3 posVector;

    void Start()
    {
        posVector.z = -10; //Keeps the z of the camera, and only updates the x and y
    }

    void Update()
    {
        posVector.x = this.Player.transform.position.x;
        posVector.y = this.Player.transform.position.y;  //Changes the vector 3 to follow the players coordinates

        // The camera is moved in Update; a player moved by physics may show slight jitter.
        this.transform.position = posVector; //Then sets the cameras coordinates with the changed vector 3 coordinates
    }
}
