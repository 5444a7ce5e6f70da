namespace Geometry.Deformation
{
	/// <summary>
	/// Rappresenta il metodo da chiamare in risposta all'evento change per il null off
	/// </summary>
	public delegate void DefGeneratorTagEvent(DefGeneratorTag sender);
}
