/*
 * Binds one callback to one or more event names and runs it only once every bound name has been
 * fired, passing a dictionary that maps each name to its latest data.
 */
using System;
using System.Collections.Generic;
// 单事件
namespace Dalnero.Platform
{

// 单事件
	public class CEvent{
		
		public bool repeat;
		/// <summary>
		/// Keyed by event name; a duplicate name in the constructor array makes Dictionary.Add
		/// throw.
		/// </summary>
		public Dictionary<string, CEventData> evtNames = new Dictionary<string, CEventData>();
		public CEvent(string _evtName, CEventProxy.delegateCallbackEvent _callback, bool _repeat) {
			callback = _callback;
			repeat = _repeat;
			evtNames.Add(_evtName, new CEventData(_evtName));
		}
		// 初始化多个事件
		public CEvent(string[] _evtNames, CEventProxy.delegateCallbackEvent _callback, bool _repeat) {
			callback = _callback;
			repeat = _repeat;
			for(int i=0; i<_evtNames.Length; i++) {
				evtNames.Add(_evtNames[i], new CEventData(_evtNames[i]));
			}
		}
		private event CEventProxy.delegateCallbackEvent callback;
		public void FireEvent(string _evtName, object _evtData) {
			if(!evtNames.ContainsKey(_evtName))return;
			// Trigger flags are never cleared, so once all names have fired, each later fire of
			// any bound name runs the callback again.
			evtNames[_evtName].hasTrigger = true;
			evtNames[_evtName].evtData = _evtData;
			CheckEvts();
		}
		private void CheckEvts() {
			Dictionary<string, object> param = new Dictionary<string, object>();
			foreach(KeyValuePair<string,CEventData> tmpED in evtNames) {
				// Any name not yet fired ends the check without a callback.
				if(!tmpED.Value.hasTrigger)return;
				param.Add(tmpED.Key, tmpED.Value.evtData);
			}
			if(callback != null) {
				callback(param);
			}
		}
		// 光比较 回调对象
		public bool EqualsCallback(CEventProxy.delegateCallbackEvent _callback) {
			// Two null callbacks count as equal; one null and one set do not.
			if(_callback!=null && callback!=null) {
				if(callback.Equals(_callback))return true;
			}
			else if(_callback == null && callback == null) {
				return true;
			}
			return false;
		}


		// 比较CEvent 对象
		public bool Equals(CEvent evt) {
			// Needs both callbacks set and equal, and the same names with matching data.
			if(evt!=null && evt.callback!=null && callback!=null && evt.callback.Equals(callback) && DictionaryEquals(evtNames, evt.evtNames)) {
				return true;
			}
			return false;
		}

		// 用来比较两个字典容器是否相等
		private bool DictionaryEquals(Dictionary<string, CEventData> dic1, Dictionary<string, CEventData> dic2) {
			if(dic1.Count != dic2.Count)return false;
			foreach(KeyValuePair<string, CEventData> tmpKV in dic1) {
				if(!dic2.ContainsKey(tmpKV.Key))return false;
				if(!dic2[tmpKV.Key].Equals(tmpKV.Value))return false;
			}
			return true;
		}

		// 默认比较参数是否相等，缺省情况下比较的是参数是否是同一个对象。参数重写 Equals 方法，实现自己的比较算法。
		public class CEventData {
			public string name;
			public bool hasTrigger;
			public object evtData;

			public CEventData(string _name) {
				name = _name;
			}

			public bool Equals(CEventData ed) {
				//参数比较
				if(evtData != null && !evtData.Equals(ed.evtData))return false;
				//命令+句柄 比较
				return name.Equals(ed.name);
			}
		}


		// end class CEvent
	}
}
