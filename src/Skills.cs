using UnityEngine;

/// <summary>
/// skill's interface.
/// </summary>
public abstract class Skills : MonoBehaviour
{
	/// <summary>
	/// cast_enabled indicate whether or not can player cast the skill.
	/// this will only be changed in editor, not in script.
	/// typically, skills have enabled in default level, rare skills will enabled only after level-challenge.
	/// </summary>
	protected bool cast_enabled = true;
	public bool Cast_Enabled {
		get {
			return cast_enabled;
		}
		set {
			cast_enabled = value;
		}
	}
	
	/// <summary>
	/// is skill in cooling_down state.
	/// only it's false can user cast this skill.
	/// </summary>
	protected bool is_cooling_down;
	public bool Is_Cooling_Down {
		get {
			return is_cooling_down;
		}
		set {
			is_cooling_down = value;
		}
	}
	
	/// <summary>
	/// start cd is cast this skill, after cd sec, this skill is available again.
	/// </summary>
	public abstract void cdStart();
	public abstract float getSkillCDPro();
}
