/*
 * Bundles everything an audit pass reads: product definitions, drawings, rooms, placed products,
 * wire connections and several lookup tables keyed by Guid. It is the single argument to
 * IAuditProvider.PerformAudit. Every collection starts empty rather than null. A provider can
 * therefore enumerate or look up without null checks, as long as callers fill these in and don't
 * replace them with null.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.SharedData.Data
{
	public class AuditData
	{
		public List<ProductDefinition> ProductDefinitions { get; set; } = new List<ProductDefinition>();
		public List<Drawing> Drawings { get; set; } = new List<Drawing>();
		public List<Room> Rooms { get; set; } = new List<Room>();
		public List<ProductLocation> ProductLocations { get; set; } = new List<ProductLocation>();
		public List<Line> PhaseOutlines { get; set; } = new List<Line>();
		public List<Edge> Connections { get; set; } = new List<Edge>();
		public Dictionary<Guid, List<Guid>> RadioInsertRoomAssignments { get; set; } = new Dictionary<Guid, List<Guid>>();
		public Dictionary<Guid, int> ProductCounts { get; set; } = new Dictionary<Guid, int>();
		public Dictionary<Guid, List<Guid>> RoomProducts { get; set; } = new Dictionary<Guid, List<Guid>>();
		public Dictionary<Guid, ConnectivityProperties> DeviceProperties { get; set; } = new Dictionary<Guid, ConnectivityProperties>();
		public Dictionary<Guid, BuspowerRule> nLightBusPower { get; set; } = new Dictionary<Guid, BuspowerRule>();
		public List<Guid> NPSDevices { get; set; } = new List<Guid>();
		public Units Units { get; set; } = new Units();
		/// <summary>
		/// Stays 10 unless a caller sets it; nothing in this class converts it through Units.
		/// </summary>
		public double ProjectCeilingHeight { get; set; } = 10;
		/// <summary>
		/// Holds audit names as strings; no matching against AuditMetaData happens here.
		/// </summary>
		public List<string> IgnoredAudits { get; set; } = new List<string>();
		public AuditData()
		{ }
	}
}
