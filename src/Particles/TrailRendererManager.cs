/*
 * Spawns a trail under this object while the rider is at or below ground level and moving fast
 * enough. When that stops, it detaches the trail so the finished trail stays in the world.
 * Detached trails sit in a list that each physics step trims from the oldest, and all of them are
 * destroyed on game reset or checkpoint retry.
 */
using UnityEngine;
using System.Collections.Generic;
using Fenrivel.BikePlayer;
using Fenrivel.Events;

namespace Fenrivel.Particles
{
	public class TrailRendererManager : EventMonoBehavior 
	{
		private const int MAX_SCALE_AT_DEFAULT_SPEED = 120;
		public GameObject m_trailRendererPrefab;
		private Player _player;
		private Material _trailMaterial;
		private GameObject _trailRendererInstance;
		private List<GameObject> _dumpedTrailRendererInstanceList;

		private bool _emitTrail;
		private int _count;

		private void Start()
		{
			InitializeEventClient();

			// Requires a scene object named Player that carries a Player component.
			GameObject playerGO = GameObject.Find("Player");
			_player = playerGO.GetComponent (typeof(Player)) as Player;

			_dumpedTrailRendererInstanceList = new List<GameObject>();
			_emitTrail = false;

			RegisterCallBackForEvent(new OnEventWithNoArgument(OnRestartTrail),  EMTBEventType.GAME_RESET);
			RegisterCallBackForEvent(new OnEventWithNoArgument(OnRestartTrail),  EMTBEventType.RETRY_AT_CHECK_POINT);
		}

		private void OnRestartTrail()
		{
			// Dropping first moves the live trail into the list, so it is destroyed with the rest.
			DropCurrentTrailRenderer();
			foreach(GameObject go in _dumpedTrailRendererInstanceList)
			{
				Destroy(go);
			}
			_dumpedTrailRendererInstanceList.Clear();
		}

		public void DropCurrentTrailRenderer()
		{
			if(_trailRendererInstance != null)
			{
				// Unparenting leaves the trail in place instead of letting it follow the rider.
				_trailRendererInstance.transform.parent = null;
				_dumpedTrailRendererInstanceList.Add(_trailRendererInstance);
				_trailRendererInstance = null;
			}
		}

		public void CreateNewInstance()
		{
			DropCurrentTrailRenderer();
			_count ++;
			_trailRendererInstance = (GameObject)Instantiate(m_trailRendererPrefab);
			_trailRendererInstance.transform.parent = transform;
			_trailRendererInstance.transform.localPosition = new Vector3(0,0,0);
			_trailRendererInstance.name = "TrailRendererInstance";

			TrailRenderer tr = _trailRendererInstance.GetComponent (typeof(TrailRenderer)) as TrailRenderer;
			_trailMaterial = tr.material;
		}
		
		private void FixedUpdate()
		{

			// Only the single oldest trail is removed per step while more than two are kept, so
			// the list settles at two.
			if(_dumpedTrailRendererInstanceList.Count > 2)
			{
				GameObject go = _dumpedTrailRendererInstanceList[0];
				_dumpedTrailRendererInstanceList.RemoveAt(0);
				Destroy(go);
			}

			// _emitTrail makes this edge-triggered: a new instance is created once when the
			// condition begins and dropped once when it ends, not on every step.
			if(_player.m_HeightFromGround <= -0.01f && _player.m_Speed >= 2f) //miracle number. 
			{
				if(_emitTrail == false)
				{
					_emitTrail = true;
					CreateNewInstance();
				}
			}
			else
			{
				if(_emitTrail == true)
				{
					_emitTrail = false;
					DropCurrentTrailRenderer();
				}
			}

			if(_trailMaterial != null)
			{
				//change the scale of the material based on player's speed 
				Vector2 scale = _trailMaterial.mainTextureScale;
				// Texture repeat grows linearly with speed; at speed 10 and m_minimumSpeed 5, x =
				// 10 * 120 / 5 = 240. After a drop, _trailMaterial still refers to the last
				// created material, so that material keeps being rescaled.
				scale.x = (_player.m_Speed * MAX_SCALE_AT_DEFAULT_SPEED) / _player.m_minimumSpeed ;
				_trailMaterial.mainTextureScale = scale;
			}
		}
	}
}
