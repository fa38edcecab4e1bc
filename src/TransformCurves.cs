/*
 * Stores six animation curves and a duration that are set in the inspector. GetPosition and
 * GetRotation sample the x, y and z curves at the same t and pack the results into a vector.
 * Nothing here reads position_changing_type or time.
 */
using UnityEngine;

public class TransformCurves : MonoBehaviour
{
    public enum RelocationType { Translate, Position }

    public RelocationType position_changing_type;

    /// <summary>
    /// Only set in the inspector and readable through Time.
    /// </summary>
    [SerializeField]
    private float time;

    public float Time
    {
        get { return time; }
    }

    [Header("Position")]
    [SerializeField]
    private AnimationCurve position_x;

    [SerializeField]
    private AnimationCurve position_y;

    [SerializeField]
    private AnimationCurve position_z;

    [Header("Rotation")]
    [SerializeField]
    private AnimationCurve rotation_x;

    [SerializeField]
    private AnimationCurve rotation_y;

    [SerializeField]
    private AnimationCurve rotation_z;

    /// <summary>
    /// Each axis comes from its own curve, so a flat curve keeps that axis constant.
    /// </summary>
    public Vector3 GetPosition(float t)
    {
        return new Vector3(position_x.Evaluate(t), position_y.Evaluate(t), position_z.Evaluate(t));
    }

    public Vector3 GetRotation(float t)
    {
        return new Vector3(rotation_x.Evaluate(t), rotation_y.Evaluate(t), rotation_z.Evaluate(t));
    }
}
