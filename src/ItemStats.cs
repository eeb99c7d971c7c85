/*
 * Holds an item's stat bonuses and applies them to a PlayerStats by reflection: float fields are
 * added to the player's values, and bool fields can only switch the player's flag on, never off.
 */
using UnityEngine;

public class ItemStats : MonoBehaviour
{

	public float Damage;
	public float FireRate;
	public float ShotSpeed;
	public bool PiercingShots;
	public bool SplitShots;
	public bool HomingShots;
	private TextMesh _TextMesh;
	
	void Start ()
	{
		
	}
	
	public void AssignStats (PlayerStats _PlayerStats)
	{
		
		var FloatFieldsThis = this.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
		var FloatFieldsPlayer = _PlayerStats.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
		// Fields are paired by index, so PlayerStats must declare at least as many public fields,
		// with matching names in the same order; a mismatched pair is skipped and both names are
		// logged.
		for (var i = 0; i < FloatFieldsThis.Length; i++)
		{
			if (FloatFieldsThis[i].Name == FloatFieldsPlayer[i].Name)
			{
				if (FloatFieldsThis[i].FieldType.ToString() == "System.Single")
				{
					FloatFieldsPlayer[i].SetValue(_PlayerStats, ((float)FloatFieldsPlayer[i].GetValue(_PlayerStats) + (float)FloatFieldsThis[i].GetValue(this)));
				}
				if (FloatFieldsThis[i].FieldType.ToString() == "System.Boolean")
				{
					if ((bool)FloatFieldsThis[i].GetValue(this) == true)
					{
						FloatFieldsPlayer[i].SetValue(_PlayerStats, true);
					}
				}
			}
			else
			{
				Debug.Log(FloatFieldsThis[i].Name + " =/= " + FloatFieldsPlayer[i].Name);
			}
		}
		
	}
	
}
