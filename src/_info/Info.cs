using UnityEngine;

namespace _info
{
	public sealed class Info : MonoBehaviour
	{
		#region 成员变量
		[Range( 1, 60 )]
		
		//定义每秒帧数变量，可以在检视面板调整
		public int frameRate = 60;
		
		//保存实时帧数
		private string fps;
		
		//与帧数计算有关的变量
		private int a;
		
		//样式
		private GUIStyle st;
		#endregion
		
		
		#region 初始化
		// Use this for initialization
		void Start()
		{
			//初始化样式
			st = new GUIStyle();
			
			//设置字体颜色，如果不设置，背景颜色和字体颜色都是黑的，分不清了
			st.normal.textColor = Color.white;
			
			//设置字体大小
			st.fontSize = 32;
		}
		#endregion
	}
}
