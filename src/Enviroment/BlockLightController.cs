/*
 * Each frame, turns this object about the vertical axis to match the yaw of the level
 * constructor's current block instance. Pitch and roll stay as they are, and nothing happens while
 * either reference is null.
 */
using UnityEngine;
using Fenrivel.Level;

namespace Fenrivel.Enviroment
{
	public class BlockLightController : MonoBehaviour {

		public LevelConstructor m_levelConstructor = null;
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {

			if(m_levelConstructor != null)
			{
				InstanceBlockInfo instanceInfo = m_levelConstructor.m_currentInstantBlockInfo; 

				if(instanceInfo != null)
				{
					// The block info's m_instance must be set, or this line throws.
					Vector3 euler =  instanceInfo.m_instance.transform.eulerAngles;
					Vector3 temp = this.transform.eulerAngles;
					temp.y = euler.y;
					this.transform.eulerAngles = temp;
				}
			}
		
		}
	}
}
