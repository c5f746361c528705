/*
 * Turns a compartment into an analytical room inside a FireAnalyticalModel. The floor is the
 * contour plus every hole of three or more points, an optional ceiling repeats that at the border
 * height, and one wall per contour edge forms the shell. Ceiling and shell are cross-linked with
 * the room by id and registered in their groups before the room. The room then gets a name, a
 * comment and an empty results entity, and its id is stored in the compartment's link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Alviria.Revit.Analysis;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public partial class Comp
    {
        // Builds the room of the compartment (floor with holes, ceiling, walls to the border height), links it and returns its shape.
        public virtual DirectShape ToRevitObject(FireAnalyticalModel owner)
        {
            var scheldue = Parent as CompScheldue;
            IxnotecModel pm = scheldue == null ? null : scheldue.Parent;
            // Returns null, leaving the model untouched, when there is no parent schedule or
            // model, no contour, or a compartment type the model does not know.
            if (pm == null || Contour.Count == 0 || !pm.CompTypes.Items.ContainsKey(CompType))
                return null;
            // The height comes from the border type of the compartment type and is converted by
            // UnitConverter before it is used for the walls and the ceiling offset.
            BorderType border = pm.BorderTypes.Items[pm.CompTypes.Items[CompType].BorderType];
            double height = UnitConverter.ToInternalFromMeters(border.Height);
            Func<IEnumerable<int>, XYZ, IList<XYZ>> loop = (nums, shift) => nums.Select(n => pm.Points.Items[n].ToRevitObject() + shift).ToList();

            var floor = new List<IList<XYZ>> { loop(Contour, XYZ.Zero) };
            // Holes with fewer than three points are dropped; for the ceiling, the same hole rule
            // applies with every point shifted up by the height.
            floor.AddRange(FloorHoles.Where(h => h.Count > 2).Select(h => loop(h, XYZ.Zero)));
            var room = new FireAnalyticalModelRoom(floor, height, owner);
            if (HasCeiling)
            {
                var top = new List<IList<XYZ>> { loop(Contour, XYZ.BasisZ * height) };
                top.AddRange(CeilingHoles.Where(h => h.Count > 2).Select(h => loop(h, XYZ.BasisZ * height)));
                var ceiling = new FireAnalyticalModelRoomCeiling(top, owner);
                ceiling.SetAnalyticalRoomId(room.Id);
                room.SetCeilingId(ceiling.Id);
                ceiling.UpdateEntity();
                Register(owner, ceiling, AnalyticalModelElementReferenceGroup.GroupType.AG_RoomCeilings);
            }
            var walls = new List<Tuple<double, Line>>();
            IList<XYZ> outline = floor[0];
            for (int i = 0; i < outline.Count; i++)
                walls.Add(Tuple.Create(height, Line.CreateBound(outline[i], outline[(i + 1) % outline.Count])));
            var shell = new FireAnalyticalModelRoomShell(walls, owner);
            shell.SetAnalyticalRoomId(room.Id);
            room.SetShellId(shell.Id);
            shell.UpdateEntity();
            Register(owner, shell, AnalyticalModelElementReferenceGroup.GroupType.AG_RoomShells);

            // Format index 1 is placed first, so the name reads "(Number) type label".
            room.Representation.Name = string.Format("({1}) {0}", StringConstants.FLAT_TEXT_MODEL_OBJECT_TYPE_COMP, Number);
            room.UpdateEntity();
            room.SetComment(Comment);
            ResultsFace.InitSchema();
            var face = new Autodesk.Revit.DB.ExtensibleStorage.Entity(ResultsFace.s_ResultsFaceEntitySchema);
            // InitSchema is called before the entity is built from s_ResultsFaceEntitySchema. The
            // entity starts with generated set to false and an empty byte store.
            face.Set<bool>("generated", false);
            face.Set<IList<byte>>("values_storage", new List<byte>());
            room.Representation.SetEntity(face);
            Register(owner, room, AnalyticalModelElementReferenceGroup.GroupType.AG_Rooms);
            var link = pm.GetLink(this);
            // An existing link has its object id overwritten, so repeated calls do not add a
            // second link.
            if (link != null)
                link.ObjectId = room.Id.IntegerValue;
            else
                pm.AddLink(this, room.Id.IntegerValue);
            return room.Representation;
        }

        // Adds the shape to the model and to its group, as the other objects' ToRevitObject do.
        static void Register(FireAnalyticalModel owner, AnalyticalModelElementBase shape, AnalyticalModelElementReferenceGroup.GroupType type)
        {
            var group = owner.GetGroupByType(type);
            owner.AddObject(shape, group);
            // A null group is still passed to AddObject; only the group refresh is skipped, and
            // also when the group has no DataStorage.
            if (group != null && group.DataStorage != null)
                group.UpdateEntity();
        }
    }
}
