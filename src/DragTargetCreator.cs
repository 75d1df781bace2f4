/*
 * Spawns, positions and tracks the DragTarget instances for a level. SetupDragTargets first
 * destroys any previous set. It then creates one child per physics-space point, converting
 * coordinates through the frame's world axis. CheckDragSuccess and CompletedDragTargets read each
 * target's isReached flag. The array is the shared state, and it is null until SetupDragTargets
 * runs and again after RemoveDragTargets.
 */
using UnityEngine;

public class DragTargetCreator : MonoBehaviour {

    public DragTarget dragTargetPrefab;
    private DragTarget[] dragTargets;

	public DragTarget CreateDragTarget()
    {
        DragTarget newDragTarget = (DragTarget)Instantiate(dragTargetPrefab);
        newDragTarget.transform.SetParent(transform);
        return newDragTarget;
    }

    public DragTarget[] SetupDragTargets(Vector2[] targets)
    {
        RemoveDragTargets();
        dragTargets = new DragTarget[targets.Length];
        for (int i = 0; i < dragTargets.Length; i++)
        {
            // Creation goes through the creator registered in QuantumMoves rather than through
            // this instance.
            DragTarget dragTarget = QuantumMoves.DragTargetCreator.CreateDragTarget();
            Vector3 worldPosition;
            worldPosition = new Vector3();
            worldPosition.x = QuantumMoves.Frame.qFrame.worldAxis.physicsXToUnity(targets[i].x);
            worldPosition.y = QuantumMoves.Frame.qFrame.worldAxis.physicsYToUnity(targets[i].y);
            dragTarget.transform.position = worldPosition;
            dragTargets[i] = dragTarget;
        }
        return dragTargets;
    }

    public void RemoveDragTargets() {
        if (dragTargets == null)
            return;
        for (int i = 0; i < dragTargets.Length; i++)
        {
            dragTargets[i].Destroy();
        }
        dragTargets = null;
    }

    public bool CheckDragSuccess()
    {
        // An empty target list counts as success. SetupDragTargets must have run first, because
        // the array is null before that and after RemoveDragTargets.
        for (int i = 0; i < dragTargets.Length; i++)
        {
            if (!dragTargets[i].isReached)
                return false;
        }
        return true;
    }

    public int CompletedDragTargets()
    {
        int sum = 0;
        for (int i = 0; i < dragTargets.Length; i++)
        {
            if (dragTargets[i].isReached)
                sum++;
        }
        return sum;
    }
}
