/*
 * Rolls the rock downhill and steers its speed through a Rigidbody. Start caches components, picks
 * a start delay and holds the body kinematic. Update first raycasts down to the ground layer until
 * it gets a reference height, then waits out the delay. After that, each frame it records the
 * lowest height reached and holds speed there at a target value. Above the reference height it
 * eases velocity toward its own reverse. After a Player hit it restores the previous frame's
 * velocity.
 */
using UnityEngine;

namespace Fenrivel
{
	namespace Level
	{
		public class RollingRockObstacle : MonoBehaviour
		{
		
		    private Rigidbody _cachRigidbody;
	
		    private float _targetVelocity;
	
		    private float _lowestPoint;
		
		    private float _offsetDropTime;

		    private float _heightestPoint;
	
    		private bool _isInitialize;
		
    		private Vector3 _bounceVelocity;
		
    		private float _size;
		
    		private int _groundMask;
		
    		private bool _colliding;
    	
    		private Vector3 _previousVelocity;

			/// <summary>
			/// NaN means no set speed, so the target speed is taken from the measured speed at each
			/// new low point.
			/// </summary>
			public float m_userDefineSpeed = float.NaN;
			
			public float m_randomOffsetDropRange = 2.0f;
	
		    private void Start()
		    {
		        _cachRigidbody = GetComponent(typeof(Rigidbody)) as Rigidbody;
				_targetVelocity = 0.0f;
		        _lowestPoint = float.MaxValue;
		        
		        _colliding = false;
		        
		        	
		        // With a range of 2 and Random.value 0.25, the delay is 0.5 seconds; staying
		        // kinematic keeps the rock still until Update clears the flag.
		        _offsetDropTime = m_randomOffsetDropRange * Random.value;
		        
		        if(_offsetDropTime > 0)
		        {
		        	_cachRigidbody.isKinematic = true;
		        }
		        
		        _bounceVelocity = Vector3.zero;
		        
		        _size = GetComponent<Renderer>().bounds.extents.y;
		        
		        // For example, a speed of 6 with half-height 0.5 gives a cap of 18 radians per
		        // second, so spin can keep up with a roll at that speed.
		        if(!float.IsNaN(m_userDefineSpeed) && m_userDefineSpeed / _size > _cachRigidbody.maxAngularVelocity)
		        {
		        	_cachRigidbody.maxAngularVelocity = 1.5f * m_userDefineSpeed / _size;
		        }
		        
		        _groundMask = 1 << LayerMask.NameToLayer("PlayerGround");
		        
		        _isInitialize = false;
		    }
		    
		    private void Initialize()
		    {
		    	RaycastHit hit;
		    	// If nothing is hit within ten half-heights, Update retries on the next frame, and
		    	// the delay does not count down meanwhile.
		    	if(Physics.Raycast(_cachRigidbody.position, Vector3.down, out hit, 10.0f * _size, _groundMask))
		    	{
		    		_isInitialize = true;
		    		
		    		_heightestPoint = hit.point.y + _size;
		    		
		    		Debug.DrawLine(_cachRigidbody.position, new Vector3(hit.point.x, _heightestPoint, hit.point.z), Color.red, 10.0f);
		    	}
		    }
		    
		    private bool IsPassingHeightest()
		    {
		    	// The margin grows with speed: at a target of 10 the test passes 0.5 below the
		    	// reference height.
		    	return _cachRigidbody.position.y > _heightestPoint - 0.05f * _targetVelocity;
		    }
	
		    private void Update()
		    {
		    	if(!_isInitialize)
    			{
    				Initialize();
    				return;
    			}
		    
		    	_offsetDropTime -= Time.deltaTime;
		        if(_offsetDropTime > 0)
		        {
		        	return;
		        }
		        
		        if(_colliding)
		        {
		        	// Until the rock climbs past the reference height, applying the difference
		        	// from last frame's velocity cancels the speed change from the hit.
		        	if(!IsPassingHeightest())
		        	{
	    				_cachRigidbody.AddForce(_previousVelocity - _cachRigidbody.velocity, ForceMode.VelocityChange);
		        		return;
		        	}
		        	else
		        	{
		        		_colliding = false;
		        	}
		        }
			
		        _cachRigidbody.isKinematic = false;
		    	// A new low counts only past the contact offset, so resting jitter does not reset
		    	// the target.
		    	if(_lowestPoint > _cachRigidbody.position.y
	    			&& _lowestPoint - _cachRigidbody.position.y > Physics.defaultContactOffset)
	    		{
	        		_lowestPoint = _cachRigidbody.position.y;
				    if(float.IsNaN(m_userDefineSpeed))
				    {
						_targetVelocity = _cachRigidbody.velocity.magnitude;
						
						float angularVel = _targetVelocity / _size;
						// Doubles the cap whenever it is within 5 radians per second of the spin
						// the target speed needs.
						if(_cachRigidbody.maxAngularVelocity - angularVel < 5.0f)
						{
							_cachRigidbody.maxAngularVelocity *= 2;
						}
					}
					else
					{
						_targetVelocity = m_userDefineSpeed;
					}
	    		}
		        else if (_cachRigidbody.position.y <= _lowestPoint + 10.0f * Physics.defaultContactOffset)
		        {
					// Keeps the direction and sets the speed; a zero velocity normalizes to zero,
					// so the rock stays still.
					Vector3 resultVelocity = _targetVelocity * _cachRigidbody.velocity.normalized;
					
	    			_cachRigidbody.AddForce(resultVelocity - _cachRigidbody.velocity, ForceMode.VelocityChange);
		        }
		        else if (IsPassingHeightest() || (_bounceVelocity != Vector3.zero && (_bounceVelocity - _cachRigidbody.velocity).sqrMagnitude > 0.09f))
		        {
		        	// The reversed velocity is captured once per bounce, and it is eased toward
		        	// until within 0.3 units per second of it.
		        	if(_bounceVelocity == Vector3.zero)
		        	{
		        		_bounceVelocity = -_cachRigidbody.velocity;
		        	}

		        	Vector3 resultVelocity = Vector3.Lerp(_cachRigidbody.velocity, _bounceVelocity, 4.0f * Time.deltaTime);
		        	
	    			_cachRigidbody.AddForce(resultVelocity - _cachRigidbody.velocity, ForceMode.VelocityChange);
		        }
		        else
		        {
		        	// Clearing lets the next bounce capture a fresh reversed velocity.
		        	_bounceVelocity = Vector3.zero;
		        }
		        
		        _previousVelocity = _cachRigidbody.velocity;

		        if(_cachRigidbody.position.y < _lowestPoint - 10.0f)
		        {
		        	Destroy(this.gameObject);
		        }
		    }
		    
		    /// <summary>
		    /// Only a Rigidbody tagged Player starts the velocity hold.
		    /// </summary>
		    void OnCollisionEnter(Collision collision)
		    {
		    	Rigidbody otherRB = collision.rigidbody;
		    	if(otherRB != null && otherRB.CompareTag("Player"))
		    	{
		    		_colliding = true;
		    	}
		    }
		}
	}
}
