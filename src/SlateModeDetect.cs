using UnityEngine;


/// <summary>
/// Convertible Slate Mode Detection Routines
/// </summary>
public class SlateModeDetect : MonoBehaviour
{
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		// Awake calls Update directly so whatever Update does also runs once before the first
		// frame.
		Update();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{ 
	}

	/// <summary>
	/// Docking Mode
	/// </summary>
	public enum ConvertibleMode:int
	{
		/// <summary>
		/// The laptop docked mode.
		/// </summary>
		LaptopDockedMode,
		/// <summary>
		/// The slate tablet mode.
		/// </summary>
		SlateTabletMode
	}

	/// <summary>
	/// Mode
	/// </summary>
	public static ConvertibleMode currentMode;
	/// <summary>
	/// System Metric
	/// </summary>
	public enum SystemMetric:int
	{
		/// <summary>
		/// Explicit values that are not sequential; do not reorder or renumber these members.
		/// </summary>
		SM_CONVERTABLESLATEMODE   = 0x2003,
		SM_SYSTEMDOCKED			  = 0x2004,
		SM_TABLETPC				  = 0x56
	}
}
