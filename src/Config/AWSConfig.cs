/*
 * Serializable configuration for the AWS connection: keys, default region and Elastic Beanstalk
 * URL, plus the retry settings that IAWSRetryConfig asks for. Values are set in the Inspector and
 * exposed as read-only properties.
 */
using System;
using UnityEngine;

namespace Fenrivel.Config
{
    [Serializable]
    public class AWSConfig : IAWSRetryConfig
    {
        [SerializeField]
        private string _accessKey = string.Empty;
        [SerializeField]
        private string _secretKey = string.Empty;
        [SerializeField]
        private string _defaultRegion = string.Empty;
        [SerializeField]
        private string _elasticBeanStalkURL = string.Empty;
        /// <summary>
        /// Unless changed in the Inspector, retry handling uses a collision limit of 5, a time slot
        /// of 2.0 and 2 retries.
        /// </summary>
        [SerializeField]
        private int _maxCollisionth = 5;
        [SerializeField]
        private float _collisionTimeSlot = 2.0f;
        [SerializeField]
        private int _maxRetry = 2;

        public string m_accessKey { get { return _accessKey; } }
        public string m_secretKey { get { return _secretKey; } }
        public string m_defaultRegion { get { return _defaultRegion; } }
        public string m_elasticBeanStalkURL { get { return _elasticBeanStalkURL; } }
        public int m_maxCollisionth { get { return _maxCollisionth; } }
        public float m_collisionTimeSlot { get { return _collisionTimeSlot; } }
        public int m_maxRetry { get { return _maxRetry; } }
    }
}
