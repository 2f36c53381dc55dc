/*
 * Holds no state; its Start and Update methods are empty.
 */
using Fenrivel.BikePlayer.Profile;
using UnityEngine;

namespace Fenrivel.Encryption
{
    public class ObscuredPlayerProfile
    {

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
