/// <summary>
/// Base for items placed on the bomb casing. It draws an editor gizmo sized in grid units and
/// provides no-op hooks that subclasses override for setup, activation and query answers.
/// </summary>
public class Widget : UnityEngine.MonoBehaviour
{
    public static UnityEngine.Vector3 BaseSize = new UnityEngine.Vector3(0.06f, 0.03f, 0.06f);

    // In grid spaces
    public int SizeX;
    public int SizeZ;

    public bool Rotate;

    private void OnDrawGizmosSelected()
    {
        UnityEngine.Gizmos.color = new UnityEngine.Color(1.0f, 0.0f, 0.0f, 0.3f);
        // Each grid unit is one BaseSize wide, so a 2 by 1 widget draws a 0.12 by 0.06 box.
        UnityEngine.Vector3 actualSize = new UnityEngine.Vector3(BaseSize.x * this.SizeX, BaseSize.y, BaseSize.z * this.SizeZ);
        UnityEngine.Gizmos.DrawCube(this.transform.position, actualSize);
    }

    public virtual void InitWidget(WidgetManager widgetManager)
    {

    }
    public virtual void Activate()
    {

    }

    /// <summary>
    /// Returns an empty string, which WidgetManager drops along with null replies.
    /// </summary>
    public virtual string GetQueryResponse(string queryKey, string queryInfo)
    {
        return string.Empty;
    }
}
