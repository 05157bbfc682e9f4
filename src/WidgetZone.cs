using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A free rectangle of widget grid cells on one widget area. An area is a box scaled to its size,
/// so it holds (scale / Widget.BaseSize) cells each way; X and Z count cells from its corner.
/// </summary>
public class WidgetZone
{
	public GameObject Parent;

	public int X;
	public int Z;
	public int SizeX;
	public int SizeZ;

	/// <summary>
	/// Cells across the whole area.
	/// </summary>
	public int AreaSizeX;
	public int AreaSizeZ;

	/// <summary>
	/// Centre of the zone in the area's local space, where the area spans -0.5 to 0.5.
	/// </summary>
	public Vector3 LocalPosition
	{
		get
		{
			return new Vector3((X + SizeX * 0.5f) / AreaSizeX - 0.5f, 0f, (Z + SizeZ * 0.5f) / AreaSizeZ - 0.5f);
		}
	}

	public Quaternion WorldRotation
	{
		get { return Parent.transform.rotation; }
	}

	/// <summary>
	/// One zone covering the whole area.
	/// </summary>
	public static WidgetZone CreateZone(GameObject area)
	{
		Vector3 scale = area.transform.localScale;
		int sizeX = Mathf.Max(1, Mathf.RoundToInt(scale.x / Widget.BaseSize.x));
		int sizeZ = Mathf.Max(1, Mathf.RoundToInt(scale.z / Widget.BaseSize.z));
		return new WidgetZone
		{
			Parent = area,
			X = 0,
			Z = 0,
			SizeX = sizeX,
			SizeZ = sizeZ,
			AreaSizeX = sizeX,
			AreaSizeZ = sizeZ
		};
	}

	/// <summary>
	/// A random zone big enough for the widget, or null when none is.
	/// </summary>
	public static WidgetZone GetZone(List<WidgetZone> zones, Widget widget)
	{
		List<WidgetZone> fitting = new List<WidgetZone>();
		foreach (WidgetZone zone in zones)
		{
			if (zone.SizeX >= widget.SizeX && zone.SizeZ >= widget.SizeZ)
			{
				fitting.Add(zone);
			}
		}
		if (fitting.Count == 0)
		{
			return null;
		}
		return fitting[Random.Range(0, fitting.Count)];
	}

	/// <summary>
	/// Null when the widget fills the zone. Otherwise the widget's piece at the zone's corner comes
	/// first, followed by what is left beside it and above it.
	/// </summary>
	public static List<WidgetZone> SubdivideZoneForWidget(WidgetZone zone, Widget widget)
	{
		if (zone.SizeX == widget.SizeX && zone.SizeZ == widget.SizeZ)
		{
			return null;
		}
		List<WidgetZone> pieces = new List<WidgetZone>();
		pieces.Add(zone.Piece(zone.X, zone.Z, widget.SizeX, widget.SizeZ));
		if (zone.SizeX > widget.SizeX)
		{
			pieces.Add(zone.Piece(zone.X + widget.SizeX, zone.Z, zone.SizeX - widget.SizeX, zone.SizeZ));
		}
		if (zone.SizeZ > widget.SizeZ)
		{
			pieces.Add(zone.Piece(zone.X, zone.Z + widget.SizeZ, widget.SizeX, zone.SizeZ - widget.SizeZ));
		}
		return pieces;
	}

	protected WidgetZone Piece(int x, int z, int sizeX, int sizeZ)
	{
		return new WidgetZone
		{
			Parent = Parent,
			X = x,
			Z = z,
			SizeX = sizeX,
			SizeZ = sizeZ,
			AreaSizeX = AreaSizeX,
			AreaSizeZ = AreaSizeZ
		};
	}
}
