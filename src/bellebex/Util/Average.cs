/*
 * Keeps a fixed-size ring buffer of recent float samples and reports their mean. The mean is
 * recomputed only when Value is read after a push.
 */
using System;
using UnityEngine;

namespace BelleBex.Util
{
    public class Average
    {

        private float[] _data;
        private int _index;
        private int _size;
        private int _count;

        private float _average;
        private bool _dirty = true;

        public Average(int size)
        {
            _size = size;
            _data = new float[_size];

        }

        public void push(float data)
        {
            _data[_index] = data;
            // The index wraps so the newest sample overwrites the oldest once the buffer is full.
            _index = (_index + 1) % _size;
            _dirty = true;
            _count++;
        }

        public float Value
        {
            get
            {
                if(_dirty)
                {
                    float total = 0;
                    // Until the buffer fills, only the pushed slots are averaged. For example,
                    // with size 3 and pushes of 2 and 4, length is 2 and Value is 3. With no
                    // pushes, 0/0 in float arithmetic gives NaN.
                    int length = Math.Min(_size, _count);
                    for (int i = 0; i < length; i++)
                    {
                        total += _data[i];
                    }
                    _average = total / length;
                }
                return _average;
            }
        }
    }

}
