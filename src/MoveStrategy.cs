/*
 * Base for components the dolly calls through Move after each placement.
 */
using UnityEngine;

public abstract class MoveStrategy : MonoBehaviour
{
	public abstract void Move();
}
