using UnityEngine;

/// <summary>
/// The island's notice board (GameController.m_EventBoard): it stands in the scene and holds the
/// event notices as its children.
/// </summary>
public class EventBoard : MonoBehaviour
{
}
