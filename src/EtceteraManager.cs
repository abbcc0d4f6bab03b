using UnityEngine;
using Prime31;


/// <summary>
/// An empty subclass of Prime31's AbstractManager, adding no members of its own.
/// </summary>
public class EtceteraManager : AbstractManager
{
}
