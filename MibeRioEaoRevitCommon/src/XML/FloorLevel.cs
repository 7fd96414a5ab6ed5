/*
 * Describes a floor level by id, elevation in feet and display name. The parameterless constructor
 * sets an empty Guid, zero elevation and an empty name, and the other constructor runs it first.
 */
using System;
using System.Xml.Serialization;

namespace MibeRio.EaoRevit.Common.XML
{
    public class FloorLevel
    {
        public Guid Id { get; set; }

        public double ElevationInFeet { get; set; }

        public string Name { get; set; }

        public FloorLevel()
        {
            this.Id = Guid.Empty;
            this.ElevationInFeet = 0;
            this.Name = "";
        }

        public FloorLevel(Guid id, double elevationInFeet, string name = null)
            : this()
        {
            this.Id = id;
            this.ElevationInFeet = elevationInFeet;
            // Without a name, the id's string form is used, so a level built this way never has a
            // null name.
            this.Name = name != null ? name : id.ToString();
        }
    }
}
