/*
 * Builds and clears the drawn sheet of paper for a print page. DrawPaper is static: from print
 * settings it makes a white paper rectangle and a dotted gray margin outline, both on the Paper
 * system layer. Update removes whatever DrawData this item holds from the controller's entity
 * manager and redraws nothing itself.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class PaperPageItem : BasePageItem
    {
        public PaperPageItem( PageItemController controller )
            : base(controller)
        {
        }

         PaperPageItem( )
        {
        }

         public override void Update()
         {
             base.Update( );
             RemoveSelectedCommandEnts( );
             if( DrawData != null )
             {
                 // Removing and then nulling DrawData keeps a later Update from removing the same
                 // entities a second time.
                 controller.data.EntMgr.RemoveEntities( DrawData );
                 DrawData = null;
             }
         }

        public static Entity[] DrawPaper( EntityManager EntMgr, IXRARIX.Print.PrintSettings pg )
        {
            if (pg != null)
            {
                List<Entity> ents = new List<Entity>();


                
                // Every page size and margin is divided by this value, so a PageWidth of 850
                // becomes 8.5 drawing units.
                double scale = 100;

                /*Determine points of paper*/
                double pX = pg.LandScape ? pg.PageHeight / scale : pg.PageWidth / scale;
                // Landscape swaps the axes: with width 850 and height 1100, pX becomes 11 and pY
                // becomes 8.5.
                double pY = pg.LandScape ? pg.PageWidth / scale : pg.PageHeight / scale;

                // The rectangle is centered on (pX/2, pY/2), so its corner sits at the origin, and
                // z = -1 places it below the margin outline at z = 0.
                Rectangle paper = EntMgr.CreateRectangle( new Vector3( pX / 2, pY / 2, -1 ), pX, pY );
                 paper.Fill = new FillStyle( false, System.Drawing.Color.White );
                /* Determine points of margin rectangle*/
                Vector3[] points = { 
                                       new Vector3( pg.MarginLeft / scale, pg.MarginBottom / scale, 0 ) , 
                                       new Vector3( pX - pg.MarginRight / scale, pg.MarginBottom / scale, 0 ) , 
                                       new Vector3( pX - pg.MarginRight / scale, pY - pg.MarginTop / scale, 0 ) , 
                                       new Vector3( pg.MarginLeft / scale, pY - pg.MarginTop / scale, 0 ) , 
                                       new Vector3( pg.MarginLeft / scale, pg.MarginBottom / scale, 0 )
                                   };
                // The fifth point repeats the first, so the polyline closes the margin box.
                ents.Add( EntMgr.CreateLine( points, System.Drawing.Color.Gray, new LineStyle( 1, LineStyle.openGLStyles.DOT ) ) );

                ents.Add( paper );

                foreach( Entity ent in ents )
                {
                    // Both entities go on the same Paper system layer.
                    ent.Layer = EntMgr.Layers.GetSystemLayerByType( LayerManager.SystemLayers.Paper ).ID;
                }

                return ents.ToArray( );
            }
            // Null settings yield null, not an empty array, so callers must check for it.
            return null;
        }
    }
}
