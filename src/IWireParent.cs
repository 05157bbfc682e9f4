/// <summary>
/// Owner of snippable wires; a wire reports its cut by its WireIndex.
/// </summary>
public interface IWireParent
{
	void WireSnipped(int wireIndex);
}
