/*
 * Draws a seesaw board in a fixed oblique view from three border sprites and six part sprites.
 * _Initialize, run from Awake, builds the corner points of the top, front and side faces from
 * boardSize, resolves atlas indices for each frame and caches the parent Seesaw. SetAngle rotates
 * those corners by the view rotation and the board tilt and fits each face sprite to its rotated
 * quad. It also stores the rider position and tilt for each anchor, and picks the RotateDef
 * nearest the angle to choose grip and seat sprites and offsets. Screen points pass through the
 * Seesaw's RevisionTurn, so a turned prop is mirrored.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class SeesawBoard : MonoBehaviour {
    [SerializeField] private exSpriteBorder mainBoard;
    [SerializeField] private exSpriteBorder frontBoard;
    [SerializeField] private exSpriteBorder sideBoard;
    [SerializeField] private Vector3 boardSize;
    [SerializeField] private Vector3 seat1Anchor;
    [SerializeField] private Vector3 seat2Anchor;
    [SerializeField] private Vector3 grip1Anchor;
    [SerializeField] private Vector3 grip2Anchor;
    [SerializeField] private Vector3 cushion1Anchor;
    [SerializeField] private Vector3 cushion2Anchor;
    [SerializeField] private Vector3 center1Anchor;
    [SerializeField] private Vector3 center2Anchor;
    [SerializeField] private Vector3 centerCharaOffset;
    [SerializeField] private Vector3[] charaAnchor;
    [SerializeField] private float[]   charaPositionZ;
    [SerializeField] public Vector3[] standOffset;
    [SerializeField] public Vector3[] sitOffset;
    [SerializeField] private float   charaRotateCofficient;
    [SerializeField] private Vector3 mainRevision = Vector3.one;
    [SerializeField] private Vector3 sideRevision = Vector3.one;
    [SerializeField] private Vector3 frontRevision = Vector3.one;

    public exSprite grip1;
    public exSprite grip2;
    public exSprite seat1;
    public exSprite seat2;
    public exSprite cushion1;
    public exSprite cushion2;

    public FrameDef[] frames;
    public RotateDef[] rotateDefs;

    public class CharaTransform {
        public Vector3 position;
        public float rotate;
    }
    
    /// <summary>
    /// View rotation applied before the tilt: 30 degrees about x after -45 about y.
    /// </summary>
    private Quaternion eyeRotate;
    
    private Seesaw seesaw;

    /// <summary>
    /// Face corners: p0 to p3 top, p4 to p7 front, p8 to p11 side, all set in _Initialize.
    /// </summary>
    private Vector3 p0;
    private Vector3 p1;
    private Vector3 p2;
    private Vector3 p3;
    private Vector3 p4;
    private Vector3 p5;
    private Vector3 p6;
    private Vector3 p7;
    private Vector3 p8;
    private Vector3 p9;
    private Vector3 p10;
    private Vector3 p11;

    private Vector3 center1Point;
    private Vector3 center2Point;

    private CharaTransform[] charaTransforms;

    [Serializable]
    public class FrameDef {
        public string gripSpriteName;
        public string seat1SpriteName;
        public string seat2SpriteName;
        
        [NonSerialized]
        public int    gripSpriteIndex;
        
        [NonSerialized]
        public int    seat1SpriteIndex;

        [NonSerialized]
        public int    seat2SpriteIndex;
    }
    
    [Serializable]
    public class RotateDef {
        public float    angle;
        public int      frameIndex;
        public Vector3 gripOffset;
        public Vector3 seatOffset;
        public Vector3 cushionOffset;
    }

    private void _Initialize()
    {
        eyeRotate = Quaternion.Euler( 30, 0, 0 ) * Quaternion.Euler( 0, -45, 0 );

        float w = boardSize.x;
        float h = boardSize.y;
        float d = boardSize.z;

        Vector3 root1 = new Vector3(0f, h, 0f);
        // Each face is scaled about its own root by its revision vector. With boardSize (2, 0.1,
        // 0.5) and mainRevision (1, 1, 0.5), p0 goes from (2, 0.1, 0.5) to (2, 0.1, 0.25).
        Vector3 root2 = new Vector3(-w, -h, d);
        Vector3 root3 = new Vector3(w, -h, -d);

        p0 = _Revision(new Vector3(w, h, d), root1, mainRevision);
        p1 = _Revision(new Vector3(-w, h, d), root1, mainRevision);
        p2 = _Revision(new Vector3(w, h, -d), root1, mainRevision);
        p3 = _Revision(new Vector3(-w, h, -d), root1, mainRevision);

        p4 = _Revision(new Vector3(w, -h, d), root2, frontRevision);
        p5 = _Revision(new Vector3(-w, -h, d), root2, frontRevision);
        p6 = _Revision(new Vector3(w, h, d), root2, frontRevision);
        p7 = _Revision(new Vector3(-w, h, d), root2, frontRevision);

        p8 = _Revision(new Vector3(w, -h, -d), root3, sideRevision);
        p9 = _Revision(new Vector3(w, h, d), root3, sideRevision);
        p10 = _Revision(new Vector3(w, h, -d), root3, sideRevision);
        p11 = _Revision(new Vector3(w, -h, d), root3, sideRevision);

        Transform myTransform = transform;
        // FindChild needs children with exactly these names, each carrying an exSprite.
        grip1 = myTransform.FindChild( "grip1" ).GetComponent<exSprite>();
        grip2 = myTransform.FindChild( "grip2" ).GetComponent<exSprite>();
        seat1 = myTransform.FindChild( "seat1" ).GetComponent<exSprite>();
        seat2 = myTransform.FindChild( "seat2" ).GetComponent<exSprite>();
        cushion1 = myTransform.FindChild( "cushion1" ).GetComponent<exSprite>();
        cushion2 = myTransform.FindChild( "cushion2" ).GetComponent<exSprite>();

        // Indices are resolved once against grip1's atlas, and _SetFrame later applies that same
        // atlas to all four sprites.
        exAtlas atlas = grip1.atlas;
        foreach( var frame in frames ) {
            frame.gripSpriteIndex = atlas.GetIndexByName( frame.gripSpriteName );
            frame.seat1SpriteIndex = atlas.GetIndexByName( frame.seat1SpriteName );
            frame.seat2SpriteIndex = atlas.GetIndexByName( frame.seat2SpriteName );
        }

        // The board must be a direct child of a Seesaw, since SetAngle and _RevisionTurn use this
        // reference.
        seesaw = transform.parent.GetComponent<Seesaw>();

        // One CharaTransform per anchor, overwritten in place by each SetAngle.
        charaTransforms = new CharaTransform[charaAnchor.Length];
        for(int i = 0; i < charaAnchor.Length; i++) {
            charaTransforms[i] = new CharaTransform();
        }
    }
    
    private void Awake() {
        _Initialize();
    }

    public Vector3 GetCenterCharaPosition(float a) {
        Vector3 point = Vector3.Lerp(center1Point, center2Point, a);
        // a = 0 gives the first centre point and 1 the second; depth comes from the Seesaw plus
        // charaPositionZ[2], so that array needs at least three entries.
        point.z = seesaw.transform.localPosition.z + charaPositionZ[2];
        return point;
    }

    private static Vector3 _Revision( Vector3 p, Vector3 root, Vector3 revision )
    {
        return Vector3.Scale( p - root, revision ) + root;
    }
    
    private Vector3 _RevisionTurn( Vector3 p )
    {
        return seesaw.RevisionTurn( p );
    }
    
    public CharaTransform GetCharaTransform( int index ) {
        return charaTransforms[index];
    }

    public void SetAngle( float angle ) {
        // Shadows the field with the view rotation combined with a tilt of angle degrees about -x.
        Quaternion eyeRotate = this.eyeRotate * Quaternion.AngleAxis( angle, Vector3.left );
        _SetBoard( mainBoard, eyeRotate * p0, eyeRotate * p1, eyeRotate * p2, eyeRotate * p3 );
        _SetBoard( frontBoard, eyeRotate * p6, eyeRotate * p4, eyeRotate * p7, eyeRotate * p5 );
        _SetBoard( sideBoard, eyeRotate * p10, eyeRotate * p8, eyeRotate * p9, eyeRotate * p11 );

        Vector3 position = transform.localPosition;
        float zOffset = seesaw.transform.localPosition.z;
        for(int i = 0; i < charaAnchor.Length; ++i) {
            Vector3 point = seesaw.TransformPoint( eyeRotate * charaAnchor[i] ) + position;
            point.z = zOffset + charaPositionZ[i];
            charaTransforms[i].position = point;
            // The tilt sign flips when the Seesaw is turned, e.g. angle 10 with coefficient 0.5
            // gives -5 normally and 5 when turned.
            charaTransforms[i].rotate = (seesaw.IsTurned() != true ? -angle : angle) * charaRotateCofficient;
        }
        center1Point = seesaw.TransformPoint( eyeRotate * center1Anchor ) + position;
        center2Point = seesaw.TransformPoint( eyeRotate * center2Anchor ) + position;

        int rotateIndex = 0;
        // Angles outside the table clamp to its first or last entry; the search below assumes
        // rotateDefs is sorted by ascending angle.
        if(angle <= rotateDefs[0].angle) {
            rotateIndex = 0;
        }else if(rotateDefs[rotateDefs.Length - 1].angle <= angle) {
            rotateIndex = rotateDefs.Length - 1;
        }else {
            for(int i = 1; i < rotateDefs.Length; ++i) {
                float l = rotateDefs[i - 1].angle;
                float r = rotateDefs[i].angle;
                if(angle < l || r < angle) {
                    continue;
                }

                // Picks the nearer bracketing entry. With l = 0, r = 10 and angle 6, l + r = 10 <
                // 12, so i is chosen; at exactly 5 the lower entry wins.
                rotateIndex = (l + r < angle + angle) ? i : (i - 1);
                break; 
            }
        }
        
        RotateDef rotateDef = rotateDefs[rotateIndex];
        Vector3 gripOffset = rotateDef.gripOffset;
        Vector3 seatOffset = rotateDef.seatOffset;
        Vector3 cushionOffset = rotateDef.cushionOffset;
        _SetFrame(frames[rotateDef.frameIndex]);

        // SetLocalXY keeps each sprite's own z, so only x and y follow the rotated anchor.
        seat1.transform.SetLocalXY( _RevisionTurn( eyeRotate * seat1Anchor + seatOffset ) );
        seat2.transform.SetLocalXY( _RevisionTurn( eyeRotate * seat2Anchor + seatOffset ) );
        grip1.transform.SetLocalXY( _RevisionTurn( eyeRotate * grip1Anchor + gripOffset ) );
        grip2.transform.SetLocalXY( _RevisionTurn( eyeRotate * grip2Anchor + gripOffset ) );
        cushion1.transform.SetLocalXY( _RevisionTurn( eyeRotate * cushion1Anchor + cushionOffset ) );
        cushion2.transform.SetLocalXY( _RevisionTurn( eyeRotate * cushion2Anchor + cushionOffset ) );
    }

    private void _SetBoard( exSpriteBorder sprite, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3 )
    {
        p0 = _RevisionTurn( p0 );
        p1 = _RevisionTurn( p1 );
        p2 = _RevisionTurn( p2 );
        p3 = _RevisionTurn( p3 );

        // The p0 to p2 edge sets the sprite's rotation and width. The vector from p2 to p1 splits
        // into r along that edge and a perpendicular part whose length w0 becomes the height.
        Vector2 dirH0 = p0 - p2;
        float hr0 = dirH0.magnitude;
        Vector2 ndirH0 = dirH0 / hr0;
        Vector2 vec00 = p1 - p2;
        float r = Vector2.Dot( ndirH0, vec00 );
        float hl0 = hr0 - r;
        Vector2 crossAxis = ndirH0 * r - vec00;
        float w0 = crossAxis.magnitude;

        Vector2 vec10 = p2 - p0;
        float w1 = vec10.magnitude;
        
        // Shear is the along-edge slip over the height; an edge of length 4 with p1 lying 3 along
        // it and 1 across gives (4 - 3) / 1 = 1.
        float shear = hl0 / w0;

        Vector3 localPosition = sprite.transform.localPosition;
        float lPZ = localPosition.z;
        // Centred on the midpoint of p1 and p2, keeping the sprite's existing z.
        localPosition = ( p1 + p2 ) * 0.5f;
        localPosition.z = lPZ;
        
        if ( seesaw.IsTurned() ) {
            // Mirroring reverses the slant, so the shear sign flips.
            shear = -shear;
        }
        
        sprite.transform.localPosition = localPosition;
        sprite.transform.localRotation = Quaternion.Euler( 0, 0, Mathf.Atan2( dirH0.y, dirH0.x ) * Mathf.Rad2Deg );
        sprite.width = w1 / sprite.scale.x;
        sprite.height = w0 / sprite.scale.y;
        sprite.shear = new Vector2( shear, 0 );
    }

    private void _SetFrame( FrameDef frame ) {
        // Both grips share one sprite index while each seat has its own; the cushions keep
        // whatever sprite they already show.
        var atlas = grip1.atlas;
        grip1.SetSprite( atlas, frame.gripSpriteIndex, false );
        grip2.SetSprite( atlas, frame.gripSpriteIndex, false );
        seat1.SetSprite( atlas, frame.seat1SpriteIndex, false );
        seat2.SetSprite( atlas, frame.seat2SpriteIndex, false );
    }
}
