using System;
using System.Collections.Generic;
using System.Linq;

namespace Miberio.Model.Entities
{
    /// <summary>
    /// Defines a Team within an Adventure Group
    /// </summary>
    public class Team
    {
        public Team()
        {
        }

        public Team(string name, int groupId, int ownerId, double distance, int size)
        {
            Name = name;
            GroupID = groupId;
            OwnerID = ownerId;
            Distance = distance;
            Size = size;


        }

        public int GroupID { get; set; }
        public int OwnerID { get; set; }
        public string Name { get; set; }
        public double Distance { get; set; }
        public int Size { get; set; }

        /// <summary>
        /// Gets the position of the group's team in the group's teams list, based on meters achieved.
        /// </summary>
        /// <returns>The team position.</returns>
        /// <param name="teams">Teams.</param>
        public int GetPosition(IEnumerable<Team> teams)
        {
            var conv = teams.OrderByDescending(x => x.Distance).ToArray();
            var ret = 0;

            for (var i = 0; i < teams.Count(); i++)
            {
                // Teams with the same name cannot be told apart; the first one in the ranked order
                // decides the position.
                if (conv[i].Name == Name)
                {
                    ret = i + 1;
                    return ret;
                }
            }

            return ret;
        }
    }
}
