/*
 * Static helpers that build lists of MachVListBasicControlNode from a string form, a caption and a
 * payload. The sources can be labels with index payloads, a true/false pair, arbitrary payloads,
 * enum members, or int and float ranges. The MakeVList helpers wrap such a list with a title and a
 * selected id. MakeVListCategory builds a category object from a single title.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachDataElementUtil : MonoBehaviour
    {
        private static MachVListSubDataElement make_v_list_sub_data_element(string id, string title, List<MachVListBasicControlNode> values,
                                                                    string selected_id)
        {
            MachVListSubDataElement _ret = new MachVListSubDataElement(id, title, values, selected_id);
            return _ret;
        }

        /// <summary>
        /// The payload's ToString() becomes the node's first argument, so int payload 2 yields "2".
        /// A null reference payload throws NullReferenceException.
        /// </summary>
        private static MachVListBasicControlNode create_control_node<TPayload>(TPayload payload, string label)
        {
            return new MachVListBasicControlNode(payload.ToString(), label, payload);
        }

        public static MachVListBasicControlNode CreateControlNode<TPayload>(TPayload payload, string label)
        {
            return create_control_node<TPayload>(payload, label);
        }

        public static List<MachVListBasicControlNode> CreateControlNodes(string[] labels)
        {
            List<MachVListBasicControlNode> _ret = new List<MachVListBasicControlNode>();

            for(int _i = 0; _i < labels.Length; ++_i)
            {
                // The payloads are the array indices, so labels {"Off", "On"} give nodes ("0",
                // "Off", 0) and ("1", "On", 1). An empty array gives an empty list.
                _ret.Add(create_control_node(_i, labels[_i]));
            }

            return _ret;
        }

        public static List<MachVListBasicControlNode> CreateBoolControlNodes(string[] labels, bool flipped_true_false)
        {
            List<MachVListBasicControlNode> _ret = new List<MachVListBasicControlNode>();

            // labels must hold at least two entries. labels[0] always captions whichever node
            // comes first, and flipped puts the true node first.
            if(flipped_true_false)
            {
                _ret.Add(new MachVListBasicControlNode("True", labels[0], true));
                _ret.Add(new MachVListBasicControlNode("False", labels[1], false));
            }else
            {
                _ret.Add(new MachVListBasicControlNode("False", labels[0], false));
                _ret.Add(new MachVListBasicControlNode("True", labels[1], true));
            }

            return _ret;
        }

        public static List<MachVListBasicControlNode> CreateControlNodes<TPayload>(TPayload[] payloads)
        {
            List<MachVListBasicControlNode> _ret = new List<MachVListBasicControlNode>();

            for(int _i = 0; _i < payloads.Length; ++_i)
            {
                // The payload's string serves as both first argument and caption.
                _ret.Add(create_control_node(payloads[_i], payloads[_i].ToString()));
            }

            return _ret;
        }

        public static List<MachVListBasicControlNode> CreateControlNodes(Type enum_type, string[] labels)
        {
            List<MachVListBasicControlNode> _ret = new List<MachVListBasicControlNode>();

            Array _enum_data = Enum.GetValues(enum_type);
            string[] _string_data = Enum.GetNames(enum_type);

            int _label_idx = 0;
            // Each value is unboxed to int, so enum_type must be int-backed. GetValues and
            // GetNames return the same value order, so index i pairs a member's name, its caption
            // and its value. labels needs one entry per member. Enum.ToObject turns the int back
            // into a boxed enum, so the payload has the enum type, not int.
            foreach (int _val in _enum_data)
            {
                _ret.Add(new MachVListBasicControlNode(_string_data[_label_idx], labels[_label_idx], Enum.ToObject(enum_type, _val)));
                ++_label_idx;
            }

            return _ret;
        }

        public static List<MachVListBasicControlNode> CreateControlNodes(Type enum_type)
        {
            List<MachVListBasicControlNode> _ret = new List<MachVListBasicControlNode>();

            Array _enum_data = Enum.GetValues(enum_type);
            string[] _string_data = Enum.GetNames(enum_type);

            int _label_idx = 0;
            foreach (int _val in _enum_data)
            {
                // Works like the labelled overload, except the member names double as captions.
                _ret.Add(new MachVListBasicControlNode(_string_data[_label_idx], _string_data[_label_idx], Enum.ToObject(enum_type, _val)));
                ++_label_idx;
            }

            return _ret;
        }

        public static List<MachVListBasicControlNode> CreateControlNodes(int min_value, int max_value, int step_value)
        {
            List<MachVListBasicControlNode> _ret = new List<MachVListBasicControlNode>();

            // max_value is included when the step lands on it: 0 to 10 by 5 gives 0, 5 and 10,
            // while 0 to 9 by 5 gives 0 and 5. A min above the max gives an empty list.
            for(int _i = min_value; _i <= max_value; _i += step_value)
            {
                _ret.Add(CreateControlNode<int>(_i, _i.ToString()));
            } 

            return _ret;
        }

        public static List<MachVListBasicControlNode> CreateControlNodes(float min_value, float max_value, float step_value)
        {
            List<MachVListBasicControlNode> _ret = new List<MachVListBasicControlNode>();

            // Repeated float additions can end slightly above max_value, and Mathf.Approximately
            // keeps that last step. Both strings use the N1 format, one decimal place under the
            // current culture, so 0.5 reads "0.5" in an English culture, while the payload stays
            // the unrounded float.
            for(float _i = min_value; _i <= max_value || Mathf.Approximately(_i, max_value); _i += step_value)
            {
                _ret.Add(new MachVListBasicControlNode(_i.ToString("N1"), _i.ToString("N1"), _i));
            } 

            return _ret;
        }

        public static MachVListSubDataElement MakeVListSubDataElement(string title, List<MachVListBasicControlNode> values,
                                                                      string selected_id)
        {
            // The title is used as the id as well.
            return make_v_list_sub_data_element(title, title, values, selected_id);
        }

        public static MachVListSubDataElement MakeVListSubDataElement(string id, string title, List<MachVListBasicControlNode> values,
                                                                      string selected_id)
        {
            return make_v_list_sub_data_element(id, title, values, selected_id);
        }

        public static MachVListCategory MakeVListCategory(string title)
        {
            // Passes the title as both constructor arguments.
            MachVListCategory _ret = new MachVListCategory(title, title);
            return _ret;
        }

        public static bool GetBoolFromInt(int val)
        {
            // Only 0 maps to false; any other value, negatives included, gives true.
            if(val == 0)
            {
                return false;
            }

            return true;
        }
    }
}
