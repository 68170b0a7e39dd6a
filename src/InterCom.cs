/*
 * Plain data classes for saving a scene's objects. A SaveObj holds one object's name, position,
 * spin and scale plus a list of SaveChildObj entries, and a SaveBlock groups an array of SaveObj
 * records.
 */
using System.Collections.Generic;

public class SaveObj
{
    public string name;         //object's name
    public double x;               //object's position in the world
    public double y;           
    public double z;
    public double r;               //object's spin
    public double xScale;          //object's scale
    public double yScale;
    public double zScale;
    public List<SaveChildObj> child = new List<SaveChildObj>();

    public SaveObj(string name, double x, double y, double z, double r, double xScale, double yScale, double zScale, List<SaveChildObj> child)
    {
        this.name = name;
        this.x = x;
        this.y = y;
        this.z = z;
        this.r = r;
        this.xScale = xScale;
        this.yScale = yScale;
        this.zScale = zScale ;

        // Copies the entries one by one into this object's own list, so later changes to the
        // caller's list do not reach this record.
        for (int i = 0; i < child.Count; i++)
        {
            this.child.Add(child[i]);
        }
    }
}

public class SaveChildObj
{
    public string name;         //object's name
    public double x;               //object's position in the world
    public double y;
    public double z;
    public double r;               //object's spin
    public SaveChildObj(string name, double x, double y, double z, double r) 
    {
        this.name = name;
        this.x = x;
        this.y = y;
        this.z = z;
        this.r = r;
    }
}

public class SaveBlock
{
    public SaveObj[] objects;

    public SaveBlock(SaveObj[] obj)
    {
        // Stores the caller's array itself, so changes to that array show up here.
        objects = obj;
    }
}
