/*
 * Keeps a static map from event name to the CEvent objects listening on it; the Add methods
 * register callbacks, Fire hands data to them and then drops one-shot entries, and the Remove
 * methods detach them by callback.
 */
using System;
using System.Collections.Generic;
//命令 事件

namespace Dalnero.Platform
{
	public class CEventProxy
	{

		public delegate void delegateCallbackEvent(object evtParam);
		
		/* 无参数  添加 **/
		public static void AddEvent(string _evtName, delegateCallbackEvent _callback) {
			
			if(!evtMap.ContainsKey(_evtName)) {
				evtMap.Add(_evtName, new List<CEvent>());
			}
			
			// One-shot registration; an equal event already under this name makes the call a
			// no-op.
			CEvent ce = new CEvent(_evtName, _callback, false);
			foreach(CEvent tmpCE in evtMap[_evtName]) {
				if(ce.Equals(tmpCE))return;
			}
			
			evtMap[_evtName].Add(ce);
		}
		//多 事件 初始化
		public static void AddEvent(string[] _evtName, delegateCallbackEvent _callback) {
			
			for(int i=0; i<_evtName.Length; i++) {
				if(!evtMap.ContainsKey(_evtName[i])) {
					evtMap.Add(_evtName[i], new List<CEvent>());
				}
			}

			CEvent ce = new CEvent(_evtName, _callback, false);
			for(int i=0; i<_evtName.Length; i++) {
				foreach(CEvent tmpCE in evtMap[_evtName[i]]) {
					if(ce.Equals(tmpCE))return;
				}
				
				// The same CEvent object is shared by every name in the array.
				evtMap[_evtName[i]].Add(ce);
			}
		}

		// 循环 添加事件
		public static void AddEventRepeat(string _evtName, delegateCallbackEvent _callback) {
			AddEventRepeat(new string[]{_evtName}, _callback);
		}
		public static void AddEventRepeat(string[] _evtName, delegateCallbackEvent _callback) {
			for(int i=0; i<_evtName.Length; i++) {
				if(!evtMap.ContainsKey(_evtName[i])) {
					evtMap.Add(_evtName[i], new List<CEvent>());
				}
			}
			
			CEvent ce = new CEvent(_evtName, _callback, true);
			for(int i=0; i<_evtName.Length; i++) {
				foreach(CEvent tmpCE in evtMap[_evtName[i]]) {
					if(ce.Equals(tmpCE))return;
				}
				
				evtMap[_evtName[i]].Add(ce);
			}
		}

		// 删除 事件
		public static void RemoveEvent(string _evtName, delegateCallbackEvent _callback) {
			RemoveEvent(new string[]{_evtName}, _callback);
		}
		public static void RemoveEvent(string[] _evtName, delegateCallbackEvent _callback) {
			for(int i=0; i<_evtName.Length; i++) {
				if(evtMap.ContainsKey(_evtName[i])) {
					// Walking backwards lets RemoveAt run without skipping entries; each listener
					// with this callback goes, whatever its other names.
					for(int j=evtMap[_evtName[i]].Count-1; j>-1; j--) {
						if(evtMap[_evtName[i]][j].EqualsCallback(_callback)) {
							evtMap[_evtName[i]].RemoveAt(j);
						}
					}
				}
			}
		}
		/** 对外调用 执行事件 **/
		public static void Fire(string _evtName) {
			// Without data, string.Empty is passed as the payload.
			Fire(_evtName,string.Empty);
		}
		public static void Fire(string _evtName, object _evtData) {

			if(evtMap.ContainsKey(_evtName)) {
				// Backwards, so removing index i leaves the lower indexes valid while the loop
				// continues.
				for(int i=evtMap[_evtName].Count-1; i>-1; i--) {
					evtMap[_evtName][i].FireEvent(_evtName, _evtData);
					// Non-repeat entries leave this name's list after one fire.
					if(!evtMap[_evtName][i].repeat) {
						evtMap[_evtName].RemoveAt(i);
					}
				}
				// An emptied name is dropped so the map keeps no empty lists.
				if(evtMap[_evtName].Count == 0) {
					evtMap.Remove(_evtName);
				}
			}
		}
		// 移除  删除全部在用事件
		public static void RemoveAllEvent() {
			evtMap.Clear();
		}


		// 事件容器
		private static Dictionary<string, List<CEvent>> evtMap = new Dictionary<string, List<CEvent>>();


// end class proxy
	}
}
