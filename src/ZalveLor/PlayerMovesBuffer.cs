/*
 * Keeps a fixed-size buffer of moves, one entry per buffered frame. Start replaces the buffer
 * array with bufferFrames fresh BufferMove entries, 12 by default, so inspector contents are
 * discarded.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    public class PlayerMovesBuffer : PlayerBehaviour
    {
        public PlayerMovesBuffer.BufferMove[] buffer;
        
        public int bufferFrames = 12;

        private double _elapsedMoveTime;
        private bool _moveCompleted;

        /// <summary>
        /// Pairs a move with an executed flag and an event for its execution.
        /// </summary>
        public class BufferMove
        {
            public PlayerMoves.PlayerMove move;
            public bool executed;
            public event EventHandler MoveExecuted;
        }

        private void Start()
        {
            buffer = new BufferMove[bufferFrames];
            for (var i = 0; i < bufferFrames; i++)
            {
                buffer[i] = new BufferMove();
            }
        }

        private void Update()
        {
        }

        public void AddMove(PlayerMoves.PlayerMove targetMove)
        {
        }

        private bool MoveIsExecuted(PlayerMoves.PlayerMove move)
        {
            return false;
        }

        /// <summary>
        /// Sets the completion flag without reading moveId.
        /// </summary>
        public void OnMoveCompleted(string moveId)
        {
            _moveCompleted = true;
        }
    }
}
