/*
 * Keeps one shared, lazily created list of the controls currently pressed. The button scripts add
 * to it on press and remove from it when a press ends.
 */
using UnityEngine;
using System.Collections;

namespace com.dalnero.fishandblock
{
		//多点击的管理器，只允许按下一个
		public class multi_touch_manager
		{
				
				private static multi_touch_manager instance = null;
				
				private multi_touch_manager ()
				{
						list = new ArrayList ();
				}
				
				public static multi_touch_manager Instance {
						get {
								if (instance == null) {
										instance = new multi_touch_manager ();
								}
								return instance;
						}
				}
				
				private System.Collections.IList list;
				
				public void add (dfControl control)
				{
						list.Add (control);
						
						
				}
				
				/// <summary>
				/// Removes one occurrence of the control and returns how many remain. Callers act
				/// only when this is 0.
				/// </summary>
				public int remove (dfControl control)
				{
						list.Remove (control);
						return list.Count;
						
				}
				
				public int size ()
				{
						return list.Count;
				}
		
		}
}
