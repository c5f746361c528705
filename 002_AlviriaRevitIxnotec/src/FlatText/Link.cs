/*
 * Represents one line of a link section: three integers that pair an element kind and its number
 * with a Revit element id. The text carries no Number, so AsString omits it and Parse leaves it
 * alone; LinkScheldue.Parse assigns it afterwards.
 */
using System;
using DB = Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class Link : IObjectBase
    {
        private LinkObjectType typeLink;       // Тип связиваемого элемента
        private int objNum;                    // Идентификатор элемента Платформы
        private int objId;                     // Id элемента Revit

        protected Link()
        {
            // The defaults mark an unset link: an unknown type and -1 for both numbers.
            this.typeLink = LinkObjectType.LOT_UNKNOWN;
            this.objNum = -1;
            this.objId = -1;
        }

        /// <summary>
        /// Wraps objId in an ElementId. On a default-constructed link this gives an id of -1, which
        /// is the value Revit uses for an invalid id.
        /// </summary>
        public DB.ElementId GetRevitId()
        {
            return new DB.ElementId(this.objId);
        }

        /// <summary>
        /// Writes type, object number and Revit id as integers, then AppendNameComment may extend
        /// the line before trimming. For type 2, number 15 and id 304, the base text is "2 15 304".
        /// </summary>
        public override string AsString()
        {
            string line = null;
            line = string.Format(
                "{0} {1} {2}",
                (int)this.typeLink,
                this.objNum,
                this.objId);
            this.AppendNameComment(ref line);

            return line.Trim();
        }

        public override bool Parse(string input)
        {
            // ParseNameComment may rewrite the input by reference before it is split.
            this.ParseNameComment(ref input);
            string[] args;
            var delimeters = new string[] { " ", "\t" };
            args = input.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
            // Needs at least three tokens; anything after the third is ignored.
            if (args.Length > 2)
            {
                // A non-integer or out-of-range token makes int.Parse throw, and the catch returns
                // false. Fields assigned from earlier tokens keep their new values.
                try
                {
                    int curArg = 0;

                    // The cast does not check that the integer is a defined LinkObjectType member.
                    var type = (LinkObjectType)int.Parse(args[curArg]);
                    this.typeLink = type;
                    curArg++;
                    int num = int.Parse(args[curArg]);

                    this.objNum = num;
                    curArg++;
                    int id = int.Parse(args[curArg]);

                    this.objId = id;
                    curArg++;

                    return true;
                }
                catch (Exception)
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Создание объекта
        /// </summary>
        /// <returns></returns>
        public static Link Create(LinkObjectType type, int objNum, int objId)
        {
            // Number is not assigned here. LinkScheldue.Parse sets it only for links that it
            // parses itself.
            var newInst = new Link();
            newInst.typeLink = type;
            newInst.objNum = objNum;
            newInst.objId = objId;

            return newInst;
        }

        /// <summary>
        /// Создание объекта
        /// </summary>
        /// <returns></returns>
        public static Link Create()
        {
            return new Link();
        }

        public LinkObjectType Type
        {
            get
            {
                return this.typeLink;
            }
            set
            {
                this.typeLink = value;
            }
        }

        public int ObjectNum
        {
            get
            {
                return this.objNum;
            }
            set
            {
                this.objNum = value;
            }
        }

        public int ObjectId
        {
            get
            {
                return this.objId;
            }
            set
            {
                this.objId = value;
            }
        }
    }
}
