/*
 * Produces integer instance ids from the time elapsed since a fixed UTC epoch, counted in
 * hundredths of a second that wrap every 10,000,000 seconds, plus a random offset.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
   internal class InstanceIdGenerator : IInstanceIdGenerator
   {
      readonly DateTime _start;
      private readonly ICurrentTime _currentTime;
      readonly Random _random;

      public InstanceIdGenerator(ICurrentTime currentTime)
      {
         _start = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
         _currentTime = currentTime;
         _random = new Random((int)(_currentTime.UtcNow.Ticks % 1000000));
      }

      public int GenerateId()
      {
         // The time part is at most about 999,999,999 and Next(99) adds 0–98, so the sum fits in
         // an int. Two calls within the same hundredth of a second differ only by that random
         // part.
         var result = (int)(100 * ((_currentTime.UtcNow - _start).TotalSeconds % 10000000)) + _random.Next(99);
         return result;
      }
   }
}
