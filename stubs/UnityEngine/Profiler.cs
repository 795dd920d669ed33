// Stand-in for Unity's engine API: Profiler, the memory figures of this process (bytes, capped at
// uint.MaxValue as Unity's return type).
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Profiler
	{
		// The space the process has for itself, which holds the managed heap.
		public static uint GetMonoHeapSize()
		{
			using (Process process = Process.GetCurrentProcess())
				return Cap(process.PrivateMemorySize64);
		}

		public static uint GetMonoUsedSize()
		{
			return Cap(GC.GetTotalMemory(false));
		}

		public static uint GetTotalReservedMemory()
		{
			using (Process process = Process.GetCurrentProcess())
				return Cap(process.VirtualMemorySize64);
		}

		public static uint GetTotalAllocatedMemory()
		{
			using (Process process = Process.GetCurrentProcess())
				return Cap(process.WorkingSet64);
		}

		public static uint GetTotalUnusedReservedMemory()
		{
			using (Process process = Process.GetCurrentProcess())
				return Cap(Math.Max(0L, process.VirtualMemorySize64 - process.WorkingSet64));
		}

		static uint Cap(long bytes)
		{
			return (uint)Math.Min(bytes, uint.MaxValue);
		}
	}
}
