using UnityEngine;
using System.Collections.Generic;

/**
 * The purpose of this script is so that we can create collision meshes for all the cars without
 * having to go into unity and explicitly create a whole bunch of braindead boxes. It just makes
 * things easier to change, manage, and scales much better as vehicles get more complex.
 */

internal class CarCollisionMeshCreator {
   public CarCollisionMeshCreator() {
   }
   /// <summary>
   /// Builds one mesh from twelve axis-aligned boxes in local car space: y is up and z runs along
   /// the car's length. Every box adds 8 vertices, so box k's vertices start at index 8*k (0, 8,
   /// ... 88), giving 96 vertices in all. In every box, vertex bit 0 picks the x side, bit 1 picks
   /// the y side, and bit 2 picks the z side. For example, vertex 6 is (min x, max y, max z). Keep
   /// that order when adding a box, because the index pattern after each box assumes it.
   /// </summary>
   public static Mesh CreateMesh() {
      Mesh Result = new Mesh();
      List<Vector3> VertexList = new List<Vector3>(1024);
      List<int> IndexList = new List<int>(1024);
      int start;
      // Twelve triangles per box, two for each face, wound clockwise as seen from outside: the
      // min z, max z, min x, max x, min y and max y faces in turn.
      int[] BoxTriangles = { 0,2,3, 0,3,1, 4,5,7, 4,7,6, 0,4,6, 0,6,2, 1,3,7, 1,7,5, 0,1,5, 0,5,4, 2,6,7, 2,7,3 };
      // Applied to the outer front boxes. For example, z 1.54966 becomes 1.39966 and z 2.26966
      // becomes 2.11966.
      Vector3 forward_translate_offset = new Vector3(0, 0f, -0.15f);
      // Applied to the centre front box, which moves the other way. For example, z 1.54966 becomes
      // 1.59966.
      Vector3 backward_translate_offset = new Vector3(0, 0f, 0.05f);
      Vector3 translate_offset;
      // Each box's indices are taken relative to start, so a box can be moved or removed without
      // renumbering the others.
      start=VertexList.Count;
      translate_offset = forward_translate_offset;
      // A 0.72 cube on the left, x from -0.798576 to -0.078576.
      VertexList.Add(new Vector3(-0.798576f, 0f, 1.54966f) + translate_offset);    // 0
      VertexList.Add(new Vector3(-0.078576f, 0f, 1.54966f) + translate_offset);    // 1
      VertexList.Add(new Vector3(-0.798576f, 0.72f, 1.54966f) + translate_offset); // 2
      VertexList.Add(new Vector3(-0.078576f, 0.72f, 1.54966f) + translate_offset); // 3
      VertexList.Add(new Vector3(-0.798576f, 0f, 2.26966f) + translate_offset);    // 4
      VertexList.Add(new Vector3(-0.078576f, 0f, 2.26966f) + translate_offset);    // 5
      VertexList.Add(new Vector3(-0.798576f, 0.72f, 2.26966f) + translate_offset); // 6
      VertexList.Add(new Vector3(-0.078576f, 0.72f, 2.26966f) + translate_offset); // 7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      //
      start=VertexList.Count;
      translate_offset = backward_translate_offset;
      // A 0.72 cube centred on x = 0. It covers the gap between the left and right front boxes and
      // overlaps both.
      VertexList.Add(new Vector3(-0.36f, 0f, 1.54966f) + translate_offset);    // 0
      VertexList.Add(new Vector3(0.36f, 0f, 1.54966f) + translate_offset);     // 1
      VertexList.Add(new Vector3(-0.36f, 0.72f, 1.54966f) + translate_offset); // 2
      VertexList.Add(new Vector3(0.36f, 0.72f, 1.54966f) + translate_offset);  // 3
      VertexList.Add(new Vector3(-0.36f, 0f, 2.26966f) + translate_offset);    // 4
      VertexList.Add(new Vector3(0.36f, 0f, 2.26966f) + translate_offset);     // 5 
      VertexList.Add(new Vector3(-0.36f, 0.72f, 2.26966f) + translate_offset); // 6
      VertexList.Add(new Vector3(0.36f, 0.72f, 2.26966f) + translate_offset);  // 7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      //
      start=VertexList.Count;
      translate_offset = forward_translate_offset;
      VertexList.Add(new Vector3(0.078576f, 0f, 1.54966f) + translate_offset);    // 0
      VertexList.Add(new Vector3(0.798576f, 0f, 1.54966f) + translate_offset);    // 1
      VertexList.Add(new Vector3(0.078576f, 0.72f, 1.54966f) + translate_offset); // 2
      VertexList.Add(new Vector3(0.798576f, 0.72f, 1.54966f) + translate_offset); // 3
      VertexList.Add(new Vector3(0.078576f, 0f, 2.26966f) + translate_offset);    // 4
      VertexList.Add(new Vector3(0.798576f, 0f, 2.26966f) + translate_offset);    // 5
      VertexList.Add(new Vector3(0.078576f, 0.72f, 2.26966f) + translate_offset); // 6
      VertexList.Add(new Vector3(0.798576f, 0.72f, 2.26966f) + translate_offset); // 7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // left hand side, 1st section
      start=VertexList.Count;
      // A 0.9 cube. Its z range ends at 1.298785, close to where the offset front boxes start
      // (1.39966).
      VertexList.Add(new Vector3(-0.99822f, 0f, 0.398785f));       //  0
      VertexList.Add(new Vector3(-0.09822f, 0f, 0.398785f));       //  1
      VertexList.Add(new Vector3(-0.99822f, 0.9f, 0.398785f));     //  2
      VertexList.Add(new Vector3(-0.09822f, 0.9f, 0.398785f));     //  3
      VertexList.Add(new Vector3(-0.99822f, 0f, 1.298785f));       //  4
      VertexList.Add(new Vector3(-0.09822f, 0f, 1.298785f));       //  5
      VertexList.Add(new Vector3(-0.99822f, 0.9f, 1.298785f));     //  6
      VertexList.Add(new Vector3(-0.09822f, 0.9f, 1.298785f));     //  7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // right hand side, 1st section
      start=VertexList.Count;
      VertexList.Add(new Vector3(0.09822f, 0f, 0.398785f));        //  0
      VertexList.Add(new Vector3(0.99822f, 0f, 0.398785f));        //  1
      VertexList.Add(new Vector3(0.09822f, 0.9f, 0.398785f));      //  2
      VertexList.Add(new Vector3(0.99822f, 0.9f, 0.398785f));      //  3
      VertexList.Add(new Vector3(0.09822f, 0f, 1.298785f));        //  4
      VertexList.Add(new Vector3(0.99822f, 0f, 1.298785f));        //  5
      VertexList.Add(new Vector3(0.09822f, 0.9f, 1.298785f));      //  6
      VertexList.Add(new Vector3(0.99822f, 0.9f, 1.298785f));      //  7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // left hand side, third section
      start=VertexList.Count;
      // A 1.22428 cube running from x -0.921004 to 0.303276. It overlaps its mirror box below
      // across the centre line, which leaves no gap in the middle section.
      VertexList.Add(new Vector3(-0.921004f, 0f, -0.82423f));       //  0
      VertexList.Add(new Vector3(0.303276f, 0f, -0.82423f));        //  1
      VertexList.Add(new Vector3(-0.921004f, 1.22428f, -0.82423f)); //  2
      VertexList.Add(new Vector3(0.303276f, 1.22428f, -0.82423f));  //  3
      VertexList.Add(new Vector3(-0.921004f, 0f, 0.40005f));        //  4
      VertexList.Add(new Vector3(0.303276f, 0f, 0.40005f));         //  5
      VertexList.Add(new Vector3(-0.921004f, 1.22428f, 0.40005f));  //  6
      VertexList.Add(new Vector3(0.303276f, 1.22428f, 0.40005f));   //  7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // right hand side, third section
      start=VertexList.Count;
      // This mirrors the box above in x. Keep the two matched when either one changes.
      VertexList.Add(new Vector3(-0.303276f, 0f, -0.82423f));       //  0
      VertexList.Add(new Vector3(0.921004f, 0f, -0.82423f));        //  1
      VertexList.Add(new Vector3(-0.303276f, 1.22428f, -0.82423f)); //  2
      VertexList.Add(new Vector3(0.921004f, 1.22428f, -0.82423f));  //  3
      VertexList.Add(new Vector3(-0.303276f, 0f, 0.40005f));        //  4
      VertexList.Add(new Vector3(0.921004f, 0f, 0.40005f));         //  5
      VertexList.Add(new Vector3(-0.303276f, 1.22428f, 0.40005f));  //  6
      VertexList.Add(new Vector3(0.921004f, 1.22428f, 0.40005f));   //  7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // left hand side, second section
      start=VertexList.Count;
      // The back end of this box, z -0.822965, nearly meets the front of the middle section at
      // -0.82423.
      VertexList.Add(new Vector3(-0.99822f, 0f, -1.722965f));   //  0
      VertexList.Add(new Vector3(-0.09822f, 0f, -1.722965f));   //  1
      VertexList.Add(new Vector3(-0.99822f, 0.9f, -1.722965f)); //  2
      VertexList.Add(new Vector3(-0.09822f, 0.9f, -1.722965f)); //  3
      VertexList.Add(new Vector3(-0.99822f, 0f, -0.822965f));   //  4
      VertexList.Add(new Vector3(-0.09822f, 0f, -0.822965f));   //  5
      VertexList.Add(new Vector3(-0.99822f, 0.9f, -0.822965f)); //  6
      VertexList.Add(new Vector3(-0.09822f, 0.9f, -0.822965f)); //  7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // right hand side, second section
      start=VertexList.Count;
      VertexList.Add(new Vector3(0.09822f, 0f, -1.722965f));    //  0
      VertexList.Add(new Vector3(0.99822f, 0f, -1.722965f));    //  1
      VertexList.Add(new Vector3(0.09822f, 0.9f, -1.722965f));  //  2
      VertexList.Add(new Vector3(0.99822f, 0.9f, -1.722965f));  //  3
      VertexList.Add(new Vector3(0.09822f, 0f, -0.822965f));    //  4
      VertexList.Add(new Vector3(0.99822f, 0f, -0.822965f));    //  5
      VertexList.Add(new Vector3(0.09822f, 0.9f, -0.822965f));  //  6
      VertexList.Add(new Vector3(0.99822f, 0.9f, -0.822965f));  //  7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // left hand side bumper, 3rd section
      start=VertexList.Count;
      // Moves the box 0.15 inward in x and 0.15 forward in z. For example, x -0.99822 becomes
      // -0.84822 and z -2.78384 becomes -2.63384. The right-hand bumper uses the negated x shift,
      // which keeps the pair symmetric.
      translate_offset = new Vector3(0.15f,0f,0.15f);
      VertexList.Add(new Vector3(-0.99822f, 0f, -2.78384f) + translate_offset);        //  0
      VertexList.Add(new Vector3(-0.09822f, 0f, -2.78384f) + translate_offset);        //  1
      VertexList.Add(new Vector3(-0.99822f, 0.9f, -2.78384f) + translate_offset);      //  2
      VertexList.Add(new Vector3(-0.09822f, 0.9f, -2.78384f) + translate_offset);      //  3
      VertexList.Add(new Vector3(-0.99822f, 0f, -1.88384f) + translate_offset);        //  4
      VertexList.Add(new Vector3(-0.09822f, 0f, -1.88384f) + translate_offset);        //  5
      VertexList.Add(new Vector3(-0.99822f, 0.9f, -1.88384f) + translate_offset);      //  6
      VertexList.Add(new Vector3(-0.09822f, 0.9f, -1.88384f) + translate_offset);      //  7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // bumper panel
      start=VertexList.Count;
      // Only the z shift applies, so this panel stays centred and lines up with the two side
      // bumper boxes.
      translate_offset = new Vector3(0f,0f,0.15f);
      VertexList.Add(new Vector3(-0.45f, 0f, -2.78384f) + translate_offset);        //  0
      VertexList.Add(new Vector3(0.45f, 0f, -2.78384f) + translate_offset);         //  1
      VertexList.Add(new Vector3(-0.45f, 0.9f, -2.78384f) + translate_offset);      //  2
      VertexList.Add(new Vector3(0.45f, 0.9f, -2.78384f) + translate_offset);       //  3
      VertexList.Add(new Vector3(-0.45f, 0f, -1.88384f) + translate_offset);        //  4
      VertexList.Add(new Vector3(0.45f, 0f, -1.88384f) + translate_offset);         //  5
      VertexList.Add(new Vector3(-0.45f, 0.9f, -1.88384f) + translate_offset);      //  6
      VertexList.Add(new Vector3(0.45f, 0.9f, -1.88384f) + translate_offset);       //  7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // right hand side bumper, 3rd section
      start=VertexList.Count;
      translate_offset = new Vector3(-0.15f,0f,0.15f);
      VertexList.Add(new Vector3(0.09822f, 0f, -2.78384f) + translate_offset);         //  0
      VertexList.Add(new Vector3(0.99822f, 0f, -2.78384f) + translate_offset);         //  1
      VertexList.Add(new Vector3(0.09822f, 0.9f, -2.78384f) + translate_offset);       //  2
      VertexList.Add(new Vector3(0.99822f, 0.9f, -2.78384f) + translate_offset);       //  3
      VertexList.Add(new Vector3(0.09822f, 0f, -1.88384f) + translate_offset);         //  4
      VertexList.Add(new Vector3(0.99822f, 0f, -1.88384f) + translate_offset);         //  5
      VertexList.Add(new Vector3(0.09822f, 0.9f, -1.88384f) + translate_offset);       //  6
      VertexList.Add(new Vector3(0.99822f, 0.9f, -1.88384f) + translate_offset);       //  7
      foreach (int i in BoxTriangles) IndexList.Add(start+i);
      // Vertices must be assigned before triangles. Unity checks every index against the current
      // vertex array, so the other order would fail on a new mesh.
      Result.vertices = VertexList.ToArray();
      Result.triangles = IndexList.ToArray();
      // The UV array has to be the same length as vertices. The collision mesh does not use
      // texture coordinates, so zero values are enough.
      Result.uv = new Vector2[VertexList.Count];
      for (int i=0;i<VertexList.Count;i++)
         Result.uv[i] = new Vector2();
      return Result;
   }
}
