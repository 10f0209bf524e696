// Stand-in for the A* Pathfinding Project (Pathfinding), not the package itself: AIPath walks in a
// straight line toward its AIDestinationSetter's target; there is no graph and no path search.
using UnityEngine;

namespace Pathfinding
{
    public class AutoRepathPolicy
    {
        public enum Mode { Never, Dynamic }

        public Mode mode = Mode.Dynamic;
    }

    public class AIPath : MonoBehaviour
    {
        public bool canMove = true;
        public float maxSpeed = 5;
        public AutoRepathPolicy autoRepath = new();

        void Update()
        {
            var target = GetComponent<AIDestinationSetter>()?.target;
            if (!canMove || target == null) return;
            Vector2 toTarget = target.position - transform.position;
            float distance = toTarget.magnitude, reach = maxSpeed * Time.deltaTime;
            if (distance > 0) transform.position += (Vector3)(toTarget * (System.Math.Min(reach, distance) / distance));
        }
    }

    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
    }

    public class AstarPath : MonoBehaviour { }
}
