/*
 * Lets the user pick a shapefile, reads it in full, then prints each feature's geometry type and
 * its fields to the console, layer by layer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GDALLib
{
    public partial class Form1 : Form
    {
        GDALLib GDALib = null;
        public Form1()
        {
            InitializeComponent();
            // One reader is built with the form, so driver registration runs once and every click
            // reuses it.
            GDALib = new GDALLib();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            using OpenFileDialog file = new OpenFileDialog();
            file.Filter  = "Shape Files (*.shp)|*.shp|All Files (*.*)|*.*";
            DialogResult result = file.ShowDialog();
            if (result == DialogResult.Cancel)
                return;
            List<GDALLayer> Layers = GDALib.OpenShapeFile(file.FileName);
            // Each field prints as a key-value pair, such as [NAME, River].
            foreach (GDALLayer layer in Layers)
                foreach (GDALFeature feature in layer.Features)
                    Console.WriteLine(feature.Type + " " + String.Join(" ", feature.FeatureDef));
        }
    }
}
