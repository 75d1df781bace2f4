/*
 * Contract for a dragger that can lock user input and be reset.
 */
using UnityEngine;

public interface IDragger
{
    void LockInteraction(bool value);
    void Reset();
}
