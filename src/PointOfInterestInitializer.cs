/*
 * Forwards point data to the popup spawner assigned through the public field.
 */
using UnityEngine;

public class PointOfInterestInitializer : MonoBehaviour
{
	public PointOfInterestPopupSpawner PointOfInterestPopupSpawner;

	public void Initialize( PointOfInterestData point )
	{
		PointOfInterestPopupSpawner.Initialize( point );
	}
}
