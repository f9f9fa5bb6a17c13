/*
 * Immutable record of an object's centre position and size, with its left and right x edges
 * computed on first use and then cached.
 */
using UnityEngine;

namespace Position
{
    public class AssetPointInSpace
    {
        private readonly Vector3 _position;
        private readonly Vector3 _size;

        public Vector3 Position => _position;

        public Vector3 Size => _size;

        /// <summary>
        /// The cached edges cannot go stale because position and size are readonly and set only in
        /// the constructor.
        /// </summary>
        private float? _xStartPosition;
        
        private float? _xEndPosition;

        public float XStartPosition
        {
            get
            {
                if (!_xStartPosition.HasValue)
                {
                    // Position is the centre, so x = 10 with size.x = 4 gives a start of 8 and an
                    // end of 12.
                    _xStartPosition = _position.x - (_size.x / 2f);
                }

                return _xStartPosition.Value;
            }
        }
        
        public float XEndPosition
        {
            get
            {
                if (!_xEndPosition.HasValue)
                {
                    _xEndPosition = _position.x + (_size.x / 2f);
                }

                return _xEndPosition.Value;
            }
        }

        public float YPosition => _position.y;
        
        /// <summary>
        /// With the default size of zero, start and end both equal the position's x.
        /// </summary>
        public AssetPointInSpace(Vector3 position, Vector3 size = default)
        {
            _position = position;
            _size = size;
        }
    }
}
