/*
 * Copies car tuning values between a Hashtable of flat dotted keys and the car's components on the
 * same GameObject. Awake caches the Rigidbody, CarControl, CarSettings and MotorPerformanceLimitor
 * components. ApplyCarConfiguration reads keys from the table into those components, and
 * PopulateCarConfiguration writes their current values back under the same key names, so a
 * populated table can be passed back to ApplyCarConfiguration. Nested parts (the friction curves,
 * the anti-roll bars and the four wheel colliders) go through private helpers that prefix each
 * field name with a base key such as "wheelFL". Any of the components may be missing: that section
 * is skipped, and every component except the Rigidbody logs a warning.
 */
using UnityEngine;
using System.Collections;
using BelleBex.Config;

public class ConfigurableCar : MonoBehaviour {

	/// <summary>
	/// These references are cached once in Awake and stay null when the component is absent, which
	/// is what the null checks in both public methods test.
	/// </summary>
	CarControl carControl;
	CarSettings carSettings;
	Rigidbody carRigidbody;
	MotorPerformanceLimitor motorPerformanceLimitor;

	/// <summary>
	/// GetComponent searches only this GameObject, not its parents or children, so each component
	/// must sit next to this script to be configured.
	/// </summary>
	public void Awake () {
		carControl = (CarControl)GetComponent (typeof(CarControl));
		carSettings = (CarSettings)GetComponent (typeof(CarSettings));	
		carRigidbody = (Rigidbody)gameObject.GetComponent (typeof(Rigidbody));
		motorPerformanceLimitor = (MotorPerformanceLimitor)GetComponent (typeof(MotorPerformanceLimitor));	
	}

	/// <summary>
	/// Each setting goes through a JsonHelper TrySet call keyed by a dotted name such as
	/// "carControl.maxSpeed" or "wheelFL.radius". The call type (Float, Int, Bool, Vector3) follows
	/// the target field's type.
	/// </summary>
	public void ApplyCarConfiguration (Hashtable config) {
		if (carRigidbody != null) {
			// Rigidbody mass and drag are properties and can't be passed by ref, so the value
			// passes through this local. It is assigned only when TrySetFloat returns true, and
			// the same local is reused for all three keys.
			float floatValue = 0;
			if (JsonHelper.TrySetFloat (config, "rigidbody.mass", ref floatValue)) carRigidbody.mass = floatValue;
			if (JsonHelper.TrySetFloat (config, "rigidbody.drag", ref floatValue)) carRigidbody.drag = floatValue; 
			if (JsonHelper.TrySetFloat (config, "rigidbody.angularDrag", ref floatValue)) carRigidbody.angularDrag = floatValue; 
		}

		if (carControl != null) {
			ApplyFrictionCurveValues (config, "carControl.ForwardWheelFriction", carControl.ForwardWheelFriction);
			ApplyFrictionCurveValues (config, "carControl.SidewaysWheelFriction", carControl.SidewaysWheelFriction);
			ApplyAntiRollBarValues (config, "antiRollFront", carControl.AntiRollFront);
			ApplyAntiRollBarValues (config, "antiRollRear", carControl.AntiRollRear);

			// The wheels are reached through the anti-roll bars: the front bar's WheelL and WheelR
			// are FL and FR, and the rear bar's are RL and RR. A null bar or wheel here would
			// throw and stop all remaining settings.
			ApplyWheelColliderValues (config, "wheelFL", carControl.AntiRollFront.WheelL);
			ApplyWheelColliderValues (config, "wheelFR", carControl.AntiRollFront.WheelR);
			ApplyWheelColliderValues (config, "wheelRL", carControl.AntiRollRear.WheelL);
			ApplyWheelColliderValues (config, "wheelRR", carControl.AntiRollRear.WheelR);

			Vector3 v3Value = new Vector3 ();
			// This moves the CenterOfMass object's local position rather than setting a Rigidbody
			// property. The vector is applied only on a true return.
			if (JsonHelper.TrySetVector3 (config, "centerOfMass", ref v3Value)) carControl.CenterOfMass.transform.localPosition = v3Value;

			// These are plain fields passed by ref, so the helper writes straight into CarControl,
			// with no return check.
			JsonHelper.TrySetFloat (config, "carControl.steerMax", ref carControl.steerMax);
			JsonHelper.TrySetFloat (config, "carControl.motorMax", ref carControl.motorMax);
			JsonHelper.TrySetFloat (config, "carControl.brakeMax", ref carControl.brakeMax);
			JsonHelper.TrySetFloat (config, "carControl.motorPerformancePeak", ref carControl.motorPerformancePeak);
			JsonHelper.TrySetFloat (config, "carControl.motorBalance", ref carControl.motorBalance);
			JsonHelper.TrySetFloat (config, "carControl.brakeBalance", ref carControl.brakeBalance);
			JsonHelper.TrySetFloat (config, "carControl.airDrag", ref carControl.airDrag);
			JsonHelper.TrySetFloat (config, "carControl.frictionDrag", ref carControl.frictionDrag);
			JsonHelper.TrySetFloat (config, "carControl.motorForceFactor", ref carControl.motorForceFactor);
			JsonHelper.TrySetFloat (config, "carControl.brakeForceFactor", ref carControl.brakeForceFactor);
			JsonHelper.TrySetFloat (config, "carControl.rollingFrictionSlip", ref carControl.rollingFrictionSlip);
			JsonHelper.TrySetFloat (config, "carControl.sidewaysDriftFriction", ref carControl.sidewaysDriftFriction);
			JsonHelper.TrySetFloat (config, "carControl.staticFrictionMax", ref carControl.staticFrictionMax);
			JsonHelper.TrySetFloat (config, "carControl.frontSidewaysGrip", ref carControl.frontSidewaysGrip);
			JsonHelper.TrySetFloat (config, "carControl.rearSidewaysGrip", ref carControl.rearSidewaysGrip);
			JsonHelper.TrySetBool (config, "carControl.tractionV3", ref carControl.tractionV3);
			JsonHelper.TrySetFloat (config, "carControl.maxSpeed", ref carControl.maxSpeed);
			JsonHelper.TrySetFloat (config, "carControl.autoSteerLevel", ref carControl.autoSteerLevel);
			JsonHelper.TrySetBool (config, "carControl.autoMotorMax", ref carControl.autoMotorMax);
			JsonHelper.TrySetBool (config, "carControl.autoBrakeMax", ref carControl.autoBrakeMax);
			JsonHelper.TrySetFloat (config, "carControl.antiRollLevel", ref carControl.antiRollLevel);
			JsonHelper.TrySetBool (config, "carControl.optimized", ref carControl.optimized);
		} else {
			Debug.LogWarning("ERROR: couldn't configure car due to missing CarControl component");
		}

		if (carSettings != null) {
			// hasTractionModes, mainTractionAxle, mainStabilizerMode, tractionAxle and
			// stabilizerMode use TrySetInt because they are int fields, and the rest are bools or
			// floats.
			JsonHelper.TrySetInt (config, "carSettings.hasTractionModes", ref carSettings.hasTractionModes);
			JsonHelper.TrySetInt (config, "carSettings.mainTractionAxle", ref carSettings.mainTractionAxle);
			JsonHelper.TrySetBool (config, "carSettings.hasVariableStabilizer", ref carSettings.hasVariableStabilizer);
			JsonHelper.TrySetInt (config, "carSettings.mainStabilizerMode", ref carSettings.mainStabilizerMode);
			JsonHelper.TrySetBool (config, "carSettings.tc", ref carSettings.tc);
			JsonHelper.TrySetBool (config, "carSettings.abs", ref carSettings.abs);
			JsonHelper.TrySetBool (config, "carSettings.esp", ref carSettings.esp);
			JsonHelper.TrySetInt (config, "carSettings.tractionAxle", ref carSettings.tractionAxle);
			JsonHelper.TrySetInt (config, "carSettings.stabilizerMode", ref carSettings.stabilizerMode);
			JsonHelper.TrySetFloat (config, "carSettings.stabilizerFactor", ref carSettings.stabilizerFactor);
			JsonHelper.TrySetFloat (config, "carSettings.espLevel", ref carSettings.espLevel);
		} else {
			Debug.LogWarning("ERROR: couldn't configure car due to missing CarSettings component");
		}

		if (motorPerformanceLimitor != null) {
			// enabled is a property, so it is copied to a local first. Seeding the local with the
			// current state leaves the component unchanged when TrySetBool returns false. The bare
			// key "motorPerformanceLimitor" switches the whole component on or off.
			bool boolValue = motorPerformanceLimitor.enabled;
			if (JsonHelper.TrySetBool (config, "motorPerformanceLimitor", ref boolValue)) motorPerformanceLimitor.enabled = boolValue;
			JsonHelper.TrySetFloat (config, "motorPerformanceLimitor.DownForceThreshold", ref motorPerformanceLimitor.DownForceThreshold);
			JsonHelper.TrySetFloat (config, "motorPerformanceLimitor.NormalDownForce", ref motorPerformanceLimitor.NormalDownForce);
		} else {
			Debug.LogWarning("ERROR: couldn't configure car due to missing MotorPerformanceLimitor component");
		}

	}
	
	/// <summary>
	/// The table is cleared first, so it ends up holding only values from components present now,
	/// and keys for a missing component are absent rather than stale.
	/// </summary>
	public void PopulateCarConfiguration (Hashtable config) {
		config.Clear ();
		if (carRigidbody != null) {
			config [ "rigidbody.mass" ] = carRigidbody.mass;
			config [ "rigidbody.drag" ] = carRigidbody.drag;
			config [ "rigidbody.angularDrag" ] = carRigidbody.angularDrag;
		}
		if (carControl != null) {
			PopulateFrictionCurveValues (config, "carControl.ForwardWheelFriction", carControl.ForwardWheelFriction);
			PopulateFrictionCurveValues (config, "carControl.SidewaysWheelFriction", carControl.SidewaysWheelFriction);
			PopulateAntiRollBarValues (config, "antiRollFront", carControl.AntiRollFront);
			PopulateAntiRollBarValues (config, "antiRollRear", carControl.AntiRollRear);

			PopulateWheelColliderValues (config, "wheelFL", carControl.AntiRollFront.WheelL);
			PopulateWheelColliderValues (config, "wheelFR", carControl.AntiRollFront.WheelR);
			PopulateWheelColliderValues (config, "wheelRL", carControl.AntiRollRear.WheelL);
			PopulateWheelColliderValues (config, "wheelRR", carControl.AntiRollRear.WheelR);

			// The vector is stored through JsonHelper.AppendVector3 under "centerOfMass", the key
			// ApplyCarConfiguration reads with TrySetVector3.
			JsonHelper.AppendVector3 (config, "centerOfMass", carControl.CenterOfMass.transform.localPosition);
			config [ "carControl.steerMax" ] = carControl.steerMax;
			config [ "carControl.motorMax" ] = carControl.motorMax;
			config [ "carControl.brakeMax" ] = carControl.brakeMax;
			config [ "carControl.motorPerformancePeak" ] = carControl.motorPerformancePeak;
			config [ "carControl.motorBalance" ] = carControl.motorBalance;
			config [ "carControl.brakeBalance" ] = carControl.brakeBalance;
			config [ "carControl.airDrag" ] = carControl.airDrag;
			config [ "carControl.frictionDrag" ] = carControl.frictionDrag;
			config [ "carControl.motorForceFactor" ] = carControl.motorForceFactor;
			config [ "carControl.brakeForceFactor" ] = carControl.brakeForceFactor;
			config [ "carControl.rollingFrictionSlip" ] = carControl.rollingFrictionSlip;
			config [ "carControl.sidewaysDriftFriction" ] = carControl.sidewaysDriftFriction;
			config [ "carControl.staticFrictionMax" ] = carControl.staticFrictionMax;
			config [ "carControl.frontSidewaysGrip" ] = carControl.frontSidewaysGrip;
			config [ "carControl.rearSidewaysGrip" ] = carControl.rearSidewaysGrip;
			config [ "carControl.tractionV3"] = carControl.tractionV3;
			config [ "carControl.maxSpeed" ] = carControl.maxSpeed;
			config [ "carControl.autoSteerLevel" ] = carControl.autoSteerLevel;
			// These three bools are stored as their ToString text ("True" or "False"). tractionV3
			// and the carSettings bools are stored as bool values.
			config [ "carControl.autoMotorMax" ] = carControl.autoMotorMax.ToString ();
			config [ "carControl.autoBrakeMax" ] = carControl.autoBrakeMax.ToString ();
			config [ "carControl.antiRollLevel" ] = carControl.antiRollLevel;
			config [ "carControl.optimized" ] = carControl.optimized.ToString ();			
		} else {
			Debug.LogWarning("ERROR: couldn't populate car configuration due to missing CarControl component");
		}

		if (carSettings != null) {
			config [ "carSettings.hasTractionModes" ] = carSettings.hasTractionModes;
			config [ "carSettings.mainTractionAxle" ] = carSettings.mainTractionAxle;
			config [ "carSettings.hasVariableStabilizer" ] = carSettings.hasVariableStabilizer;
			config [ "carSettings.mainStabilizerMode" ] = carSettings.mainStabilizerMode;
			config [ "carSettings.tc" ] = carSettings.tc;
			config [ "carSettings.abs" ] = carSettings.abs;
			config [ "carSettings.esp" ] = carSettings.esp;
			config [ "carSettings.tractionAxle" ] = carSettings.tractionAxle;
			config [ "carSettings.stabilizerMode" ] = carSettings.stabilizerMode;
			config [ "carSettings.stabilizerFactor" ] = carSettings.stabilizerFactor;
			config [ "carSettings.espLevel" ] = carSettings.espLevel;
		} else {
			Debug.LogWarning("ERROR: couldn't populate car configuration due to missing CarSettings component");
		}

		// Only the two force fields are written here, and the component's enabled state is not
		// stored.
		if (motorPerformanceLimitor != null) 
		{
			config [ "motorPerformanceLimitor.DownForceThreshold" ] = motorPerformanceLimitor.DownForceThreshold;
			config [ "motorPerformanceLimitor.NormalDownForce" ] = motorPerformanceLimitor.NormalDownForce;
		}
		else 
		{
			Debug.LogWarning("ERROR: couldn't populate car configuration due to missing MotorPerformanceLimitor component");
		}


	}

	/// <summary>
	/// Keys are built by appending the field name to baseKey, e.g.
	/// "carControl.ForwardWheelFriction" plus ".grip". Each field is passed by ref for the helper
	/// to write.
	/// </summary>
	private void ApplyFrictionCurveValues (Hashtable config, string baseKey, CarFrictionCurve frictionCurve)
	{
		JsonHelper.TrySetFloat (config, baseKey + ".grip", ref frictionCurve.grip);	
		JsonHelper.TrySetFloat (config, baseKey + ".gripRange", ref frictionCurve.gripRange);	
		JsonHelper.TrySetFloat (config, baseKey + ".drift", ref frictionCurve.drift);	
		JsonHelper.TrySetFloat (config, baseKey + ".driftSlope", ref frictionCurve.driftSlope);	
	}

	private void ApplyAntiRollBarValues (Hashtable config, string baseKey, CarAntiRollBar antiRollBar)
	{
		JsonHelper.TrySetFloat (config, baseKey + ".AntiRoll", ref antiRollBar.AntiRoll);	
		JsonHelper.TrySetFloat (config, baseKey + ".AntiRollFactor", ref antiRollBar.AntiRollFactor);	
		JsonHelper.TrySetFloat (config, baseKey + ".AntiRollBias", ref antiRollBar.AntiRollBias);	
		// StrictMode is an int field, so it uses TrySetInt, unlike the three floats above it.
		JsonHelper.TrySetInt (config, baseKey + ".StrictMode", ref antiRollBar.StrictMode);		
	}

	private void ApplyWheelColliderValues (Hashtable config, string baseKey, WheelCollider wc)
	{
		float floatValue = 0.0f;
		// mass, radius and suspensionDistance are WheelCollider properties. Each one is seeded
		// with its current value and written back only when TrySetFloat returns true.
		floatValue = wc.mass; if (JsonHelper.TrySetFloat (config, baseKey + ".mass", ref floatValue)) wc.mass = floatValue; 
		floatValue = wc.radius; if (JsonHelper.TrySetFloat (config, baseKey + ".radius", ref floatValue)) wc.radius = floatValue; 
		floatValue = wc.suspensionDistance; if (JsonHelper.TrySetFloat (config, baseKey + ".suspensionDistance", ref floatValue)) wc.suspensionDistance = floatValue;
		// suspensionSpring is a JointSpring struct returned by value, so its fields are edited on
		// this local copy and the whole struct is assigned back after the three calls. Editing
		// wc.suspensionSpring.spring directly would not compile.
		JointSpring spring = wc.suspensionSpring;
		JsonHelper.TrySetFloat (config, baseKey + ".spring", ref spring.spring);
		JsonHelper.TrySetFloat (config, baseKey + ".damper", ref spring.damper);
		JsonHelper.TrySetFloat (config, baseKey + ".targetPosition", ref spring.targetPosition);
		wc.suspensionSpring = spring;
		Vector3 vec3 = new Vector3();
		// center is assigned only on a true return, and the zero vector seeded above is otherwise
		// discarded.
		if (JsonHelper.TrySetVector3 (config, baseKey + ".center", ref vec3)) wc.center = vec3;
	} 

	private void PopulateFrictionCurveValues (Hashtable config, string baseKey, CarFrictionCurve frictionCurve)
	{
		// This writes the same four keys that ApplyFrictionCurveValues reads, so a populated table
		// can be applied back.
		config [baseKey + ".grip"] = frictionCurve.grip;	
		config [baseKey + ".gripRange"] = frictionCurve.gripRange;	
		config [baseKey + ".drift"] = frictionCurve.drift;	
		config [baseKey + ".driftSlope"] = frictionCurve.driftSlope;	
	}

	private void PopulateAntiRollBarValues (Hashtable config, string baseKey, CarAntiRollBar antiRollBar)
	{
		config [baseKey + ".AntiRoll"] = antiRollBar.AntiRoll;	
		config [baseKey + ".AntiRollFactor"] = antiRollBar.AntiRollFactor;	
		config [baseKey + ".AntiRollBias"] = antiRollBar.AntiRollBias;	
		config [baseKey + ".StrictMode"] = antiRollBar.StrictMode;		
	}

	private void PopulateWheelColliderValues (Hashtable config, string baseKey, WheelCollider wc)
	{
		config [baseKey + ".mass"] = wc.mass;
		config [baseKey + ".radius"] = wc.radius;
		config [baseKey + ".suspensionDistance"] = wc.suspensionDistance; 
		// spring, damper and targetPosition are read from the suspensionSpring struct and
		// flattened into separate keys, matching those ApplyWheelColliderValues reads.
		config [baseKey + ".spring"] = wc.suspensionSpring.spring; 
		config [baseKey + ".damper"] = wc.suspensionSpring.damper; 
		config [baseKey + ".targetPosition"] = wc.suspensionSpring.targetPosition;
		JsonHelper.AppendVector3 (config, baseKey + ".center", wc.center);
	} 
}
