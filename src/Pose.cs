/*
 * Holds one frame of the fighter's body as plain float offsets, angles and amounts. Being a
 * struct, it is copied on assignment, so changing a copy leaves the original frame alone.
 */
namespace ClickerSouls
{
    // One frame of the fighter's body.
    internal struct Pose
    {
        public float Dx, Dy;           // whole-body offset
        public float Lean;             // forward/back tilt of the torso
        public float WepAng;           // radians
        public float WepDx, WepDy;
        public float ShieldDx, ShieldDy, ShieldAng;
        public float Crouch;
        public float Trail;
        public float Spin;
        public float Cape;             // how far the cape is swung off straight
        public float Twist;
        public float Swing;
        public float Weight;
        public float Sweep;            // the size of the arc the weapon draws
        public float ArmFwd;
    }
}
