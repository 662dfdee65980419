/*
 * Writes a report of hardware and platform details read from Unity's SystemInfo to the log once,
 * in Awake. Each property gets one line made of its label followed by its value, and separator
 * lines mark the start and end of the block. The class does nothing else at runtime.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour {
	public bool LOWPERFORMANCE;
	
	/// <summary>
	/// Awake runs once per component instance when it loads, before any Start, so the report comes
	/// early in the log.
	/// </summary>
	void Awake() {
		Debug.Log("SYSTEM ANALISIS --------------------------");
		Debug.Log("deviceModel "+SystemInfo.deviceModel);
		Debug.Log("deviceName "+SystemInfo.deviceName);
		Debug.Log("deviceType "+SystemInfo.deviceType);
		// This value is written to the log as it stands, like every other property here.
		Debug.Log("deviceUniqueIdentifier "+SystemInfo.deviceUniqueIdentifier);
		Debug.Log("graphicsDeviceID "+SystemInfo.graphicsDeviceID);															
		Debug.Log("graphicsDeviceName "+SystemInfo.graphicsDeviceName);							
		Debug.Log("graphicsDeviceVendor "+SystemInfo.graphicsDeviceVendor);														
		Debug.Log("graphicsDeviceVendorID "+SystemInfo.graphicsDeviceVendorID);								
		Debug.Log("graphicsDeviceVersion "+SystemInfo.graphicsDeviceVersion);															
		// Unity reports graphicsMemorySize and systemMemorySize in megabytes.
		Debug.Log("graphicsMemorySize "+SystemInfo.graphicsMemorySize);															
		Debug.Log("graphicsPixelFillrate "+SystemInfo.graphicsPixelFillrate);															
		Debug.Log("graphicsShaderLevel "+SystemInfo.graphicsShaderLevel);															
		Debug.Log("operatingSystem "+SystemInfo.operatingSystem);															
		Debug.Log("processorCount "+SystemInfo.processorCount);										
		Debug.Log("processorType "+SystemInfo.processorType);										
		Debug.Log("supportedRenderTargetCount "+SystemInfo.supportedRenderTargetCount);							
		Debug.Log("supports3DTextures "+SystemInfo.supports3DTextures);							
		Debug.Log("supportsAccelerometer "+SystemInfo.supportsAccelerometer);
		Debug.Log("supportsComputeShaders "+SystemInfo.supportsComputeShaders);
		Debug.Log("supportsGyroscope "+SystemInfo.supportsGyroscope);
		Debug.Log("supportsImageEffects "+SystemInfo.supportsImageEffects);
		Debug.Log("supportsInstancing "+SystemInfo.supportsInstancing);
		Debug.Log("supportsLocationService "+SystemInfo.supportsLocationService);
		Debug.Log("supportsRenderTextures "+SystemInfo.supportsRenderTextures);
		Debug.Log("supportsShadows "+SystemInfo.supportsShadows);
		Debug.Log("supportsVertexPrograms "+SystemInfo.supportsVertexPrograms);
		Debug.Log("supportsVibration "+SystemInfo.supportsVibration);
		Debug.Log("systemMemorySize "+SystemInfo.systemMemorySize);
		Debug.Log(" --------------------------");
	}

}
