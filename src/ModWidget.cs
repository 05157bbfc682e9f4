using UnityEngine;

/// <summary>
/// The game's widget for a mod's KMWidget: it takes the proxy's size and passes activation and
/// edgework queries on to the mod.
/// </summary>
public class ModWidget : Widget
{
	protected void Awake()
	{
		KMWidget proxy = GetComponent<KMWidget>();
		SizeX = proxy.SizeX;
		SizeZ = proxy.SizeZ;
	}

	public override void Activate()
	{
		base.Activate();

		KMWidget proxy = GetComponent<KMWidget>();
		if (proxy.OnWidgetActivate != null)
		{
			proxy.OnWidgetActivate();
		}
	}

	public override string GetQueryResponse(string queryKey, string queryInfo)
	{
		KMWidget proxy = GetComponent<KMWidget>();
		if (proxy.OnQueryRequest != null)
		{
			return proxy.OnQueryRequest(queryKey, queryInfo);
		}
		return base.GetQueryResponse(queryKey, queryInfo);
	}
}
