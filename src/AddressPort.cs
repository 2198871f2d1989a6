/// <summary>
/// Address of a farm server; only its type is used here.
/// </summary>
public class AddressPort
{
}
