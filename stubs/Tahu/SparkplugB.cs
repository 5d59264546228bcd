// The Sparkplug B payload messages of Eclipse Tahu (Org.Eclipse.Tahu.Protobuf.Payload and its nested
// types), which the project's SparkplugBCSharpReflection.cs describes but no file holds and no
// registry serves: the protocol buffer compiler's C# output (protoc 35.1, from the NuGet package
// Grpc.Tools) for the schema that file's descriptor carries, less the reflection class that file
// already is. Parsing and JSON output run through Google.Protobuf for real.
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Org.Eclipse.Tahu.Protobuf {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class Payload : pb::IMessage<Payload>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
    private static readonly pb::MessageParser<Payload> _parser = new pb::MessageParser<Payload>(() => new Payload());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<Payload> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Org.Eclipse.Tahu.Protobuf.SparkplugBCSharpReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Payload() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Payload(Payload other) : this() {
      timestamp_ = other.timestamp_;
      metrics_ = other.metrics_.Clone();
      seq_ = other.seq_;
      uuid_ = other.uuid_;
      body_ = other.body_;
      details_ = other.details_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Payload Clone() {
      return new Payload(this);
    }

    /// <summary>Field number for the "timestamp" field.</summary>
    public const int TimestampFieldNumber = 1;
    private ulong timestamp_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ulong Timestamp {
      get { return timestamp_; }
      set {
        timestamp_ = value;
      }
    }

    /// <summary>Field number for the "metrics" field.</summary>
    public const int MetricsFieldNumber = 2;
    private static readonly pb::FieldCodec<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric> _repeated_metrics_codec
        = pb::FieldCodec.ForMessage(18, global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Parser);
    private readonly pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric> metrics_ = new pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric> Metrics {
      get { return metrics_; }
    }

    /// <summary>Field number for the "seq" field.</summary>
    public const int SeqFieldNumber = 3;
    private ulong seq_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ulong Seq {
      get { return seq_; }
      set {
        seq_ = value;
      }
    }

    /// <summary>Field number for the "uuid" field.</summary>
    public const int UuidFieldNumber = 4;
    private string uuid_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Uuid {
      get { return uuid_; }
      set {
        uuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "body" field.</summary>
    public const int BodyFieldNumber = 5;
    private pb::ByteString body_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString Body {
      get { return body_; }
      set {
        body_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "details" field.</summary>
    public const int DetailsFieldNumber = 6;
    private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
        = pb::FieldCodec.ForMessage(50, global::Google.Protobuf.WellKnownTypes.Any.Parser);
    private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
      get { return details_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as Payload);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(Payload other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Timestamp != other.Timestamp) return false;
      if(!metrics_.Equals(other.metrics_)) return false;
      if (Seq != other.Seq) return false;
      if (Uuid != other.Uuid) return false;
      if (Body != other.Body) return false;
      if(!details_.Equals(other.details_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (Timestamp != 0UL) hash ^= Timestamp.GetHashCode();
      hash ^= metrics_.GetHashCode();
      if (Seq != 0UL) hash ^= Seq.GetHashCode();
      if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
      if (Body.Length != 0) hash ^= Body.GetHashCode();
      hash ^= details_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      output.WriteRawMessage(this);
    #else
      if (Timestamp != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(Timestamp);
      }
      metrics_.WriteTo(output, _repeated_metrics_codec);
      if (Seq != 0UL) {
        output.WriteRawTag(24);
        output.WriteUInt64(Seq);
      }
      if (Uuid.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Uuid);
      }
      if (Body.Length != 0) {
        output.WriteRawTag(42);
        output.WriteBytes(Body);
      }
      details_.WriteTo(output, _repeated_details_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Timestamp != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(Timestamp);
      }
      metrics_.WriteTo(ref output, _repeated_metrics_codec);
      if (Seq != 0UL) {
        output.WriteRawTag(24);
        output.WriteUInt64(Seq);
      }
      if (Uuid.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Uuid);
      }
      if (Body.Length != 0) {
        output.WriteRawTag(42);
        output.WriteBytes(Body);
      }
      details_.WriteTo(ref output, _repeated_details_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }
    #endif

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Timestamp != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Timestamp);
      }
      size += metrics_.CalculateSize(_repeated_metrics_codec);
      if (Seq != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Seq);
      }
      if (Uuid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Uuid);
      }
      if (Body.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Body);
      }
      size += details_.CalculateSize(_repeated_details_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(Payload other) {
      if (other == null) {
        return;
      }
      if (other.Timestamp != 0UL) {
        Timestamp = other.Timestamp;
      }
      metrics_.Add(other.metrics_);
      if (other.Seq != 0UL) {
        Seq = other.Seq;
      }
      if (other.Uuid.Length != 0) {
        Uuid = other.Uuid;
      }
      if (other.Body.Length != 0) {
        Body = other.Body;
      }
      details_.Add(other.details_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      input.ReadRawMessage(this);
    #else
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            Timestamp = input.ReadUInt64();
            break;
          }
          case 18: {
            metrics_.AddEntriesFrom(input, _repeated_metrics_codec);
            break;
          }
          case 24: {
            Seq = input.ReadUInt64();
            break;
          }
          case 34: {
            Uuid = input.ReadString();
            break;
          }
          case 42: {
            Body = input.ReadBytes();
            break;
          }
          case 50: {
            details_.AddEntriesFrom(input, _repeated_details_codec);
            break;
          }
        }
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            Timestamp = input.ReadUInt64();
            break;
          }
          case 18: {
            metrics_.AddEntriesFrom(ref input, _repeated_metrics_codec);
            break;
          }
          case 24: {
            Seq = input.ReadUInt64();
            break;
          }
          case 34: {
            Uuid = input.ReadString();
            break;
          }
          case 42: {
            Body = input.ReadBytes();
            break;
          }
          case 50: {
            details_.AddEntriesFrom(ref input, _repeated_details_codec);
            break;
          }
        }
      }
    }
    #endif

    #region Nested types
    /// <summary>Container for nested types declared in the Payload message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed partial class Template : pb::IMessage<Template>
      #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          , pb::IBufferMessage
      #endif
      {
        private static readonly pb::MessageParser<Template> _parser = new pb::MessageParser<Template>(() => new Template());
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<Template> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Template() {
          OnConstruction();
        }

        partial void OnConstruction();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Template(Template other) : this() {
          version_ = other.version_;
          metrics_ = other.metrics_.Clone();
          parameters_ = other.parameters_.Clone();
          templateRef_ = other.templateRef_;
          isDefinition_ = other.isDefinition_;
          details_ = other.details_.Clone();
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Template Clone() {
          return new Template(this);
        }

        /// <summary>Field number for the "version" field.</summary>
        public const int VersionFieldNumber = 1;
        private string version_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string Version {
          get { return version_; }
          set {
            version_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "metrics" field.</summary>
        public const int MetricsFieldNumber = 2;
        private static readonly pb::FieldCodec<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric> _repeated_metrics_codec
            = pb::FieldCodec.ForMessage(18, global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Parser);
        private readonly pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric> metrics_ = new pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric> Metrics {
          get { return metrics_; }
        }

        /// <summary>Field number for the "parameters" field.</summary>
        public const int ParametersFieldNumber = 3;
        private static readonly pb::FieldCodec<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter> _repeated_parameters_codec
            = pb::FieldCodec.ForMessage(26, global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter.Parser);
        private readonly pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter> parameters_ = new pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter> Parameters {
          get { return parameters_; }
        }

        /// <summary>Field number for the "template_ref" field.</summary>
        public const int TemplateRefFieldNumber = 4;
        private string templateRef_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string TemplateRef {
          get { return templateRef_; }
          set {
            templateRef_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "is_definition" field.</summary>
        public const int IsDefinitionFieldNumber = 5;
        private bool isDefinition_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool IsDefinition {
          get { return isDefinition_; }
          set {
            isDefinition_ = value;
          }
        }

        /// <summary>Field number for the "details" field.</summary>
        public const int DetailsFieldNumber = 6;
        private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
            = pb::FieldCodec.ForMessage(50, global::Google.Protobuf.WellKnownTypes.Any.Parser);
        private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
          get { return details_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as Template);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(Template other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Version != other.Version) return false;
          if(!metrics_.Equals(other.metrics_)) return false;
          if(!parameters_.Equals(other.parameters_)) return false;
          if (TemplateRef != other.TemplateRef) return false;
          if (IsDefinition != other.IsDefinition) return false;
          if(!details_.Equals(other.details_)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          if (Version.Length != 0) hash ^= Version.GetHashCode();
          hash ^= metrics_.GetHashCode();
          hash ^= parameters_.GetHashCode();
          if (TemplateRef.Length != 0) hash ^= TemplateRef.GetHashCode();
          if (IsDefinition != false) hash ^= IsDefinition.GetHashCode();
          hash ^= details_.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          output.WriteRawMessage(this);
        #else
          if (Version.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(Version);
          }
          metrics_.WriteTo(output, _repeated_metrics_codec);
          parameters_.WriteTo(output, _repeated_parameters_codec);
          if (TemplateRef.Length != 0) {
            output.WriteRawTag(34);
            output.WriteString(TemplateRef);
          }
          if (IsDefinition != false) {
            output.WriteRawTag(40);
            output.WriteBool(IsDefinition);
          }
          details_.WriteTo(output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (Version.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(Version);
          }
          metrics_.WriteTo(ref output, _repeated_metrics_codec);
          parameters_.WriteTo(ref output, _repeated_parameters_codec);
          if (TemplateRef.Length != 0) {
            output.WriteRawTag(34);
            output.WriteString(TemplateRef);
          }
          if (IsDefinition != false) {
            output.WriteRawTag(40);
            output.WriteBool(IsDefinition);
          }
          details_.WriteTo(ref output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }
        #endif

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          if (Version.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Version);
          }
          size += metrics_.CalculateSize(_repeated_metrics_codec);
          size += parameters_.CalculateSize(_repeated_parameters_codec);
          if (TemplateRef.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(TemplateRef);
          }
          if (IsDefinition != false) {
            size += 1 + 1;
          }
          size += details_.CalculateSize(_repeated_details_codec);
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(Template other) {
          if (other == null) {
            return;
          }
          if (other.Version.Length != 0) {
            Version = other.Version;
          }
          metrics_.Add(other.metrics_);
          parameters_.Add(other.parameters_);
          if (other.TemplateRef.Length != 0) {
            TemplateRef = other.TemplateRef;
          }
          if (other.IsDefinition != false) {
            IsDefinition = other.IsDefinition;
          }
          details_.Add(other.details_);
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          input.ReadRawMessage(this);
        #else
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 10: {
                Version = input.ReadString();
                break;
              }
              case 18: {
                metrics_.AddEntriesFrom(input, _repeated_metrics_codec);
                break;
              }
              case 26: {
                parameters_.AddEntriesFrom(input, _repeated_parameters_codec);
                break;
              }
              case 34: {
                TemplateRef = input.ReadString();
                break;
              }
              case 40: {
                IsDefinition = input.ReadBool();
                break;
              }
              case 50: {
                details_.AddEntriesFrom(input, _repeated_details_codec);
                break;
              }
            }
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 10: {
                Version = input.ReadString();
                break;
              }
              case 18: {
                metrics_.AddEntriesFrom(ref input, _repeated_metrics_codec);
                break;
              }
              case 26: {
                parameters_.AddEntriesFrom(ref input, _repeated_parameters_codec);
                break;
              }
              case 34: {
                TemplateRef = input.ReadString();
                break;
              }
              case 40: {
                IsDefinition = input.ReadBool();
                break;
              }
              case 50: {
                details_.AddEntriesFrom(ref input, _repeated_details_codec);
                break;
              }
            }
          }
        }
        #endif

        #region Nested types
        /// <summary>Container for nested types declared in the Template message type.</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static partial class Types {
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed partial class Parameter : pb::IMessage<Parameter>
          #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              , pb::IBufferMessage
          #endif
          {
            private static readonly pb::MessageParser<Parameter> _parser = new pb::MessageParser<Parameter>(() => new Parameter());
            private pb::UnknownFieldSet _unknownFields;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pb::MessageParser<Parameter> Parser { get { return _parser; } }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pbr::MessageDescriptor Descriptor {
              get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Descriptor.NestedTypes[0]; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public Parameter() {
              OnConstruction();
            }

            partial void OnConstruction();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public Parameter(Parameter other) : this() {
              name_ = other.name_;
              type_ = other.type_;
              switch (other.ValueCase) {
                case ValueOneofCase.IntValue:
                  IntValue = other.IntValue;
                  break;
                case ValueOneofCase.LongValue:
                  LongValue = other.LongValue;
                  break;
                case ValueOneofCase.FloatValue:
                  FloatValue = other.FloatValue;
                  break;
                case ValueOneofCase.DoubleValue:
                  DoubleValue = other.DoubleValue;
                  break;
                case ValueOneofCase.BooleanValue:
                  BooleanValue = other.BooleanValue;
                  break;
                case ValueOneofCase.StringValue:
                  StringValue = other.StringValue;
                  break;
                case ValueOneofCase.ExtensionValue:
                  ExtensionValue = other.ExtensionValue.Clone();
                  break;
              }

              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public Parameter Clone() {
              return new Parameter(this);
            }

            /// <summary>Field number for the "name" field.</summary>
            public const int NameFieldNumber = 1;
            private string name_ = "";
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public string Name {
              get { return name_; }
              set {
                name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
              }
            }

            /// <summary>Field number for the "type" field.</summary>
            public const int TypeFieldNumber = 2;
            private uint type_;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public uint Type {
              get { return type_; }
              set {
                type_ = value;
              }
            }

            /// <summary>Field number for the "int_value" field.</summary>
            public const int IntValueFieldNumber = 3;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public uint IntValue {
              get { return HasIntValue ? (uint) value_ : 0; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.IntValue;
              }
            }
            /// <summary>Gets whether the "int_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasIntValue {
              get { return valueCase_ == ValueOneofCase.IntValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "int_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearIntValue() {
              if (HasIntValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "long_value" field.</summary>
            public const int LongValueFieldNumber = 4;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public ulong LongValue {
              get { return HasLongValue ? (ulong) value_ : 0UL; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.LongValue;
              }
            }
            /// <summary>Gets whether the "long_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasLongValue {
              get { return valueCase_ == ValueOneofCase.LongValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "long_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearLongValue() {
              if (HasLongValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "float_value" field.</summary>
            public const int FloatValueFieldNumber = 5;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public float FloatValue {
              get { return HasFloatValue ? (float) value_ : 0F; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.FloatValue;
              }
            }
            /// <summary>Gets whether the "float_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasFloatValue {
              get { return valueCase_ == ValueOneofCase.FloatValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "float_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearFloatValue() {
              if (HasFloatValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "double_value" field.</summary>
            public const int DoubleValueFieldNumber = 6;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public double DoubleValue {
              get { return HasDoubleValue ? (double) value_ : 0D; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.DoubleValue;
              }
            }
            /// <summary>Gets whether the "double_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasDoubleValue {
              get { return valueCase_ == ValueOneofCase.DoubleValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "double_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearDoubleValue() {
              if (HasDoubleValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "boolean_value" field.</summary>
            public const int BooleanValueFieldNumber = 7;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool BooleanValue {
              get { return HasBooleanValue ? (bool) value_ : false; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.BooleanValue;
              }
            }
            /// <summary>Gets whether the "boolean_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasBooleanValue {
              get { return valueCase_ == ValueOneofCase.BooleanValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "boolean_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearBooleanValue() {
              if (HasBooleanValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "string_value" field.</summary>
            public const int StringValueFieldNumber = 8;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public string StringValue {
              get { return HasStringValue ? (string) value_ : ""; }
              set {
                value_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
                valueCase_ = ValueOneofCase.StringValue;
              }
            }
            /// <summary>Gets whether the "string_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasStringValue {
              get { return valueCase_ == ValueOneofCase.StringValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "string_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearStringValue() {
              if (HasStringValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "extension_value" field.</summary>
            public const int ExtensionValueFieldNumber = 9;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter.Types.ParameterValueExtension ExtensionValue {
              get { return valueCase_ == ValueOneofCase.ExtensionValue ? (global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter.Types.ParameterValueExtension) value_ : null; }
              set {
                value_ = value;
                valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.ExtensionValue;
              }
            }

            private object value_;
            /// <summary>Enum of possible cases for the "value" oneof.</summary>
            public enum ValueOneofCase {
              None = 0,
              IntValue = 3,
              LongValue = 4,
              FloatValue = 5,
              DoubleValue = 6,
              BooleanValue = 7,
              StringValue = 8,
              ExtensionValue = 9,
            }
            private ValueOneofCase valueCase_ = ValueOneofCase.None;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public ValueOneofCase ValueCase {
              get { return valueCase_; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearValue() {
              valueCase_ = ValueOneofCase.None;
              value_ = null;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override bool Equals(object other) {
              return Equals(other as Parameter);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool Equals(Parameter other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              if (Name != other.Name) return false;
              if (Type != other.Type) return false;
              if (IntValue != other.IntValue) return false;
              if (LongValue != other.LongValue) return false;
              if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(FloatValue, other.FloatValue)) return false;
              if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(DoubleValue, other.DoubleValue)) return false;
              if (BooleanValue != other.BooleanValue) return false;
              if (StringValue != other.StringValue) return false;
              if (!object.Equals(ExtensionValue, other.ExtensionValue)) return false;
              if (ValueCase != other.ValueCase) return false;
              return Equals(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override int GetHashCode() {
              int hash = 1;
              if (Name.Length != 0) hash ^= Name.GetHashCode();
              if (Type != 0) hash ^= Type.GetHashCode();
              if (HasIntValue) hash ^= IntValue.GetHashCode();
              if (HasLongValue) hash ^= LongValue.GetHashCode();
              if (HasFloatValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(FloatValue);
              if (HasDoubleValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(DoubleValue);
              if (HasBooleanValue) hash ^= BooleanValue.GetHashCode();
              if (HasStringValue) hash ^= StringValue.GetHashCode();
              if (valueCase_ == ValueOneofCase.ExtensionValue) hash ^= ExtensionValue.GetHashCode();
              hash ^= (int) valueCase_;
              if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
              }
              return hash;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override string ToString() {
              return pb::JsonFormatter.ToDiagnosticString(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void WriteTo(pb::CodedOutputStream output) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              output.WriteRawMessage(this);
            #else
              if (Name.Length != 0) {
                output.WriteRawTag(10);
                output.WriteString(Name);
              }
              if (Type != 0) {
                output.WriteRawTag(16);
                output.WriteUInt32(Type);
              }
              if (HasIntValue) {
                output.WriteRawTag(24);
                output.WriteUInt32(IntValue);
              }
              if (HasLongValue) {
                output.WriteRawTag(32);
                output.WriteUInt64(LongValue);
              }
              if (HasFloatValue) {
                output.WriteRawTag(45);
                output.WriteFloat(FloatValue);
              }
              if (HasDoubleValue) {
                output.WriteRawTag(49);
                output.WriteDouble(DoubleValue);
              }
              if (HasBooleanValue) {
                output.WriteRawTag(56);
                output.WriteBool(BooleanValue);
              }
              if (HasStringValue) {
                output.WriteRawTag(66);
                output.WriteString(StringValue);
              }
              if (valueCase_ == ValueOneofCase.ExtensionValue) {
                output.WriteRawTag(74);
                output.WriteMessage(ExtensionValue);
              }
              if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
              if (Name.Length != 0) {
                output.WriteRawTag(10);
                output.WriteString(Name);
              }
              if (Type != 0) {
                output.WriteRawTag(16);
                output.WriteUInt32(Type);
              }
              if (HasIntValue) {
                output.WriteRawTag(24);
                output.WriteUInt32(IntValue);
              }
              if (HasLongValue) {
                output.WriteRawTag(32);
                output.WriteUInt64(LongValue);
              }
              if (HasFloatValue) {
                output.WriteRawTag(45);
                output.WriteFloat(FloatValue);
              }
              if (HasDoubleValue) {
                output.WriteRawTag(49);
                output.WriteDouble(DoubleValue);
              }
              if (HasBooleanValue) {
                output.WriteRawTag(56);
                output.WriteBool(BooleanValue);
              }
              if (HasStringValue) {
                output.WriteRawTag(66);
                output.WriteString(StringValue);
              }
              if (valueCase_ == ValueOneofCase.ExtensionValue) {
                output.WriteRawTag(74);
                output.WriteMessage(ExtensionValue);
              }
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }
            #endif

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public int CalculateSize() {
              int size = 0;
              if (Name.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
              }
              if (Type != 0) {
                size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Type);
              }
              if (HasIntValue) {
                size += 1 + pb::CodedOutputStream.ComputeUInt32Size(IntValue);
              }
              if (HasLongValue) {
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(LongValue);
              }
              if (HasFloatValue) {
                size += 1 + 4;
              }
              if (HasDoubleValue) {
                size += 1 + 8;
              }
              if (HasBooleanValue) {
                size += 1 + 1;
              }
              if (HasStringValue) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(StringValue);
              }
              if (valueCase_ == ValueOneofCase.ExtensionValue) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExtensionValue);
              }
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(Parameter other) {
              if (other == null) {
                return;
              }
              if (other.Name.Length != 0) {
                Name = other.Name;
              }
              if (other.Type != 0) {
                Type = other.Type;
              }
              switch (other.ValueCase) {
                case ValueOneofCase.IntValue:
                  IntValue = other.IntValue;
                  break;
                case ValueOneofCase.LongValue:
                  LongValue = other.LongValue;
                  break;
                case ValueOneofCase.FloatValue:
                  FloatValue = other.FloatValue;
                  break;
                case ValueOneofCase.DoubleValue:
                  DoubleValue = other.DoubleValue;
                  break;
                case ValueOneofCase.BooleanValue:
                  BooleanValue = other.BooleanValue;
                  break;
                case ValueOneofCase.StringValue:
                  StringValue = other.StringValue;
                  break;
                case ValueOneofCase.ExtensionValue:
                  if (ExtensionValue == null) {
                    ExtensionValue = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter.Types.ParameterValueExtension();
                  }
                  ExtensionValue.MergeFrom(other.ExtensionValue);
                  break;
              }

              _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(pb::CodedInputStream input) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              input.ReadRawMessage(this);
            #else
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                    break;
                  case 10: {
                    Name = input.ReadString();
                    break;
                  }
                  case 16: {
                    Type = input.ReadUInt32();
                    break;
                  }
                  case 24: {
                    IntValue = input.ReadUInt32();
                    break;
                  }
                  case 32: {
                    LongValue = input.ReadUInt64();
                    break;
                  }
                  case 45: {
                    FloatValue = input.ReadFloat();
                    break;
                  }
                  case 49: {
                    DoubleValue = input.ReadDouble();
                    break;
                  }
                  case 56: {
                    BooleanValue = input.ReadBool();
                    break;
                  }
                  case 66: {
                    StringValue = input.ReadString();
                    break;
                  }
                  case 74: {
                    global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter.Types.ParameterValueExtension subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter.Types.ParameterValueExtension();
                    if (valueCase_ == ValueOneofCase.ExtensionValue) {
                      subBuilder.MergeFrom(ExtensionValue);
                    }
                    input.ReadMessage(subBuilder);
                    ExtensionValue = subBuilder;
                    break;
                  }
                }
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                  case 10: {
                    Name = input.ReadString();
                    break;
                  }
                  case 16: {
                    Type = input.ReadUInt32();
                    break;
                  }
                  case 24: {
                    IntValue = input.ReadUInt32();
                    break;
                  }
                  case 32: {
                    LongValue = input.ReadUInt64();
                    break;
                  }
                  case 45: {
                    FloatValue = input.ReadFloat();
                    break;
                  }
                  case 49: {
                    DoubleValue = input.ReadDouble();
                    break;
                  }
                  case 56: {
                    BooleanValue = input.ReadBool();
                    break;
                  }
                  case 66: {
                    StringValue = input.ReadString();
                    break;
                  }
                  case 74: {
                    global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter.Types.ParameterValueExtension subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter.Types.ParameterValueExtension();
                    if (valueCase_ == ValueOneofCase.ExtensionValue) {
                      subBuilder.MergeFrom(ExtensionValue);
                    }
                    input.ReadMessage(subBuilder);
                    ExtensionValue = subBuilder;
                    break;
                  }
                }
              }
            }
            #endif

            #region Nested types
            /// <summary>Container for nested types declared in the Parameter message type.</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static partial class Types {
              [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
              public sealed partial class ParameterValueExtension : pb::IMessage<ParameterValueExtension>
              #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                  , pb::IBufferMessage
              #endif
              {
                private static readonly pb::MessageParser<ParameterValueExtension> _parser = new pb::MessageParser<ParameterValueExtension>(() => new ParameterValueExtension());
                private pb::UnknownFieldSet _unknownFields;
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public static pb::MessageParser<ParameterValueExtension> Parser { get { return _parser; } }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public static pbr::MessageDescriptor Descriptor {
                  get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template.Types.Parameter.Descriptor.NestedTypes[0]; }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                pbr::MessageDescriptor pb::IMessage.Descriptor {
                  get { return Descriptor; }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public ParameterValueExtension() {
                  OnConstruction();
                }

                partial void OnConstruction();

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public ParameterValueExtension(ParameterValueExtension other) : this() {
                  extensions_ = other.extensions_.Clone();
                  _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public ParameterValueExtension Clone() {
                  return new ParameterValueExtension(this);
                }

                /// <summary>Field number for the "extensions" field.</summary>
                public const int ExtensionsFieldNumber = 1;
                private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_extensions_codec
                    = pb::FieldCodec.ForMessage(10, global::Google.Protobuf.WellKnownTypes.Any.Parser);
                private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> extensions_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Extensions {
                  get { return extensions_; }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public override bool Equals(object other) {
                  return Equals(other as ParameterValueExtension);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public bool Equals(ParameterValueExtension other) {
                  if (ReferenceEquals(other, null)) {
                    return false;
                  }
                  if (ReferenceEquals(other, this)) {
                    return true;
                  }
                  if(!extensions_.Equals(other.extensions_)) return false;
                  return Equals(_unknownFields, other._unknownFields);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public override int GetHashCode() {
                  int hash = 1;
                  hash ^= extensions_.GetHashCode();
                  if (_unknownFields != null) {
                    hash ^= _unknownFields.GetHashCode();
                  }
                  return hash;
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public override string ToString() {
                  return pb::JsonFormatter.ToDiagnosticString(this);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public void WriteTo(pb::CodedOutputStream output) {
                #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                  output.WriteRawMessage(this);
                #else
                  extensions_.WriteTo(output, _repeated_extensions_codec);
                  if (_unknownFields != null) {
                    _unknownFields.WriteTo(output);
                  }
                #endif
                }

                #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
                  extensions_.WriteTo(ref output, _repeated_extensions_codec);
                  if (_unknownFields != null) {
                    _unknownFields.WriteTo(ref output);
                  }
                }
                #endif

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public int CalculateSize() {
                  int size = 0;
                  size += extensions_.CalculateSize(_repeated_extensions_codec);
                  if (_unknownFields != null) {
                    size += _unknownFields.CalculateSize();
                  }
                  return size;
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public void MergeFrom(ParameterValueExtension other) {
                  if (other == null) {
                    return;
                  }
                  extensions_.Add(other.extensions_);
                  _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public void MergeFrom(pb::CodedInputStream input) {
                #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                  input.ReadRawMessage(this);
                #else
                  uint tag;
                  while ((tag = input.ReadTag()) != 0) {
                  if ((tag & 7) == 4) {
                    // Abort on any end group tag.
                    return;
                  }
                  switch(tag) {
                      default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                      case 10: {
                        extensions_.AddEntriesFrom(input, _repeated_extensions_codec);
                        break;
                      }
                    }
                  }
                #endif
                }

                #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
                  uint tag;
                  while ((tag = input.ReadTag()) != 0) {
                  if ((tag & 7) == 4) {
                    // Abort on any end group tag.
                    return;
                  }
                  switch(tag) {
                      default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                      case 10: {
                        extensions_.AddEntriesFrom(ref input, _repeated_extensions_codec);
                        break;
                      }
                    }
                  }
                }
                #endif

              }

            }
            #endregion

          }

        }
        #endregion

      }

      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed partial class DataSet : pb::IMessage<DataSet>
      #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          , pb::IBufferMessage
      #endif
      {
        private static readonly pb::MessageParser<DataSet> _parser = new pb::MessageParser<DataSet>(() => new DataSet());
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<DataSet> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Descriptor.NestedTypes[1]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public DataSet() {
          OnConstruction();
        }

        partial void OnConstruction();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public DataSet(DataSet other) : this() {
          numOfColumns_ = other.numOfColumns_;
          columns_ = other.columns_.Clone();
          types_ = other.types_.Clone();
          rows_ = other.rows_.Clone();
          details_ = other.details_.Clone();
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public DataSet Clone() {
          return new DataSet(this);
        }

        /// <summary>Field number for the "num_of_columns" field.</summary>
        public const int NumOfColumnsFieldNumber = 1;
        private ulong numOfColumns_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong NumOfColumns {
          get { return numOfColumns_; }
          set {
            numOfColumns_ = value;
          }
        }

        /// <summary>Field number for the "columns" field.</summary>
        public const int ColumnsFieldNumber = 2;
        private static readonly pb::FieldCodec<string> _repeated_columns_codec
            = pb::FieldCodec.ForString(18);
        private readonly pbc::RepeatedField<string> columns_ = new pbc::RepeatedField<string>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<string> Columns {
          get { return columns_; }
        }

        /// <summary>Field number for the "types" field.</summary>
        public const int Types_FieldNumber = 3;
        private static readonly pb::FieldCodec<uint> _repeated_types_codec
            = pb::FieldCodec.ForUInt32(26);
        private readonly pbc::RepeatedField<uint> types_ = new pbc::RepeatedField<uint>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<uint> Types_ {
          get { return types_; }
        }

        /// <summary>Field number for the "rows" field.</summary>
        public const int RowsFieldNumber = 4;
        private static readonly pb::FieldCodec<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.Row> _repeated_rows_codec
            = pb::FieldCodec.ForMessage(34, global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.Row.Parser);
        private readonly pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.Row> rows_ = new pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.Row>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.Row> Rows {
          get { return rows_; }
        }

        /// <summary>Field number for the "details" field.</summary>
        public const int DetailsFieldNumber = 5;
        private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
            = pb::FieldCodec.ForMessage(42, global::Google.Protobuf.WellKnownTypes.Any.Parser);
        private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
          get { return details_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as DataSet);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(DataSet other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (NumOfColumns != other.NumOfColumns) return false;
          if(!columns_.Equals(other.columns_)) return false;
          if(!types_.Equals(other.types_)) return false;
          if(!rows_.Equals(other.rows_)) return false;
          if(!details_.Equals(other.details_)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          if (NumOfColumns != 0UL) hash ^= NumOfColumns.GetHashCode();
          hash ^= columns_.GetHashCode();
          hash ^= types_.GetHashCode();
          hash ^= rows_.GetHashCode();
          hash ^= details_.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          output.WriteRawMessage(this);
        #else
          if (NumOfColumns != 0UL) {
            output.WriteRawTag(8);
            output.WriteUInt64(NumOfColumns);
          }
          columns_.WriteTo(output, _repeated_columns_codec);
          types_.WriteTo(output, _repeated_types_codec);
          rows_.WriteTo(output, _repeated_rows_codec);
          details_.WriteTo(output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (NumOfColumns != 0UL) {
            output.WriteRawTag(8);
            output.WriteUInt64(NumOfColumns);
          }
          columns_.WriteTo(ref output, _repeated_columns_codec);
          types_.WriteTo(ref output, _repeated_types_codec);
          rows_.WriteTo(ref output, _repeated_rows_codec);
          details_.WriteTo(ref output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }
        #endif

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          if (NumOfColumns != 0UL) {
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(NumOfColumns);
          }
          size += columns_.CalculateSize(_repeated_columns_codec);
          size += types_.CalculateSize(_repeated_types_codec);
          size += rows_.CalculateSize(_repeated_rows_codec);
          size += details_.CalculateSize(_repeated_details_codec);
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(DataSet other) {
          if (other == null) {
            return;
          }
          if (other.NumOfColumns != 0UL) {
            NumOfColumns = other.NumOfColumns;
          }
          columns_.Add(other.columns_);
          types_.Add(other.types_);
          rows_.Add(other.rows_);
          details_.Add(other.details_);
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          input.ReadRawMessage(this);
        #else
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 8: {
                NumOfColumns = input.ReadUInt64();
                break;
              }
              case 18: {
                columns_.AddEntriesFrom(input, _repeated_columns_codec);
                break;
              }
              case 26:
              case 24: {
                types_.AddEntriesFrom(input, _repeated_types_codec);
                break;
              }
              case 34: {
                rows_.AddEntriesFrom(input, _repeated_rows_codec);
                break;
              }
              case 42: {
                details_.AddEntriesFrom(input, _repeated_details_codec);
                break;
              }
            }
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                NumOfColumns = input.ReadUInt64();
                break;
              }
              case 18: {
                columns_.AddEntriesFrom(ref input, _repeated_columns_codec);
                break;
              }
              case 26:
              case 24: {
                types_.AddEntriesFrom(ref input, _repeated_types_codec);
                break;
              }
              case 34: {
                rows_.AddEntriesFrom(ref input, _repeated_rows_codec);
                break;
              }
              case 42: {
                details_.AddEntriesFrom(ref input, _repeated_details_codec);
                break;
              }
            }
          }
        }
        #endif

        #region Nested types
        /// <summary>Container for nested types declared in the DataSet message type.</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static partial class Types {
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed partial class DataSetValue : pb::IMessage<DataSetValue>
          #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              , pb::IBufferMessage
          #endif
          {
            private static readonly pb::MessageParser<DataSetValue> _parser = new pb::MessageParser<DataSetValue>(() => new DataSetValue());
            private pb::UnknownFieldSet _unknownFields;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pb::MessageParser<DataSetValue> Parser { get { return _parser; } }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pbr::MessageDescriptor Descriptor {
              get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Descriptor.NestedTypes[0]; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public DataSetValue() {
              OnConstruction();
            }

            partial void OnConstruction();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public DataSetValue(DataSetValue other) : this() {
              switch (other.ValueCase) {
                case ValueOneofCase.IntValue:
                  IntValue = other.IntValue;
                  break;
                case ValueOneofCase.LongValue:
                  LongValue = other.LongValue;
                  break;
                case ValueOneofCase.FloatValue:
                  FloatValue = other.FloatValue;
                  break;
                case ValueOneofCase.DoubleValue:
                  DoubleValue = other.DoubleValue;
                  break;
                case ValueOneofCase.BooleanValue:
                  BooleanValue = other.BooleanValue;
                  break;
                case ValueOneofCase.StringValue:
                  StringValue = other.StringValue;
                  break;
                case ValueOneofCase.ExtensionValue:
                  ExtensionValue = other.ExtensionValue.Clone();
                  break;
              }

              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public DataSetValue Clone() {
              return new DataSetValue(this);
            }

            /// <summary>Field number for the "int_value" field.</summary>
            public const int IntValueFieldNumber = 1;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public uint IntValue {
              get { return HasIntValue ? (uint) value_ : 0; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.IntValue;
              }
            }
            /// <summary>Gets whether the "int_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasIntValue {
              get { return valueCase_ == ValueOneofCase.IntValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "int_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearIntValue() {
              if (HasIntValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "long_value" field.</summary>
            public const int LongValueFieldNumber = 2;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public ulong LongValue {
              get { return HasLongValue ? (ulong) value_ : 0UL; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.LongValue;
              }
            }
            /// <summary>Gets whether the "long_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasLongValue {
              get { return valueCase_ == ValueOneofCase.LongValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "long_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearLongValue() {
              if (HasLongValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "float_value" field.</summary>
            public const int FloatValueFieldNumber = 3;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public float FloatValue {
              get { return HasFloatValue ? (float) value_ : 0F; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.FloatValue;
              }
            }
            /// <summary>Gets whether the "float_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasFloatValue {
              get { return valueCase_ == ValueOneofCase.FloatValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "float_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearFloatValue() {
              if (HasFloatValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "double_value" field.</summary>
            public const int DoubleValueFieldNumber = 4;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public double DoubleValue {
              get { return HasDoubleValue ? (double) value_ : 0D; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.DoubleValue;
              }
            }
            /// <summary>Gets whether the "double_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasDoubleValue {
              get { return valueCase_ == ValueOneofCase.DoubleValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "double_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearDoubleValue() {
              if (HasDoubleValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "boolean_value" field.</summary>
            public const int BooleanValueFieldNumber = 5;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool BooleanValue {
              get { return HasBooleanValue ? (bool) value_ : false; }
              set {
                value_ = value;
                valueCase_ = ValueOneofCase.BooleanValue;
              }
            }
            /// <summary>Gets whether the "boolean_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasBooleanValue {
              get { return valueCase_ == ValueOneofCase.BooleanValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "boolean_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearBooleanValue() {
              if (HasBooleanValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "string_value" field.</summary>
            public const int StringValueFieldNumber = 6;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public string StringValue {
              get { return HasStringValue ? (string) value_ : ""; }
              set {
                value_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
                valueCase_ = ValueOneofCase.StringValue;
              }
            }
            /// <summary>Gets whether the "string_value" field is set</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool HasStringValue {
              get { return valueCase_ == ValueOneofCase.StringValue; }
            }
            /// <summary> Clears the value of the oneof if it's currently set to "string_value" </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearStringValue() {
              if (HasStringValue) {
                ClearValue();
              }
            }

            /// <summary>Field number for the "extension_value" field.</summary>
            public const int ExtensionValueFieldNumber = 7;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue.Types.DataSetValueExtension ExtensionValue {
              get { return valueCase_ == ValueOneofCase.ExtensionValue ? (global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue.Types.DataSetValueExtension) value_ : null; }
              set {
                value_ = value;
                valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.ExtensionValue;
              }
            }

            private object value_;
            /// <summary>Enum of possible cases for the "value" oneof.</summary>
            public enum ValueOneofCase {
              None = 0,
              IntValue = 1,
              LongValue = 2,
              FloatValue = 3,
              DoubleValue = 4,
              BooleanValue = 5,
              StringValue = 6,
              ExtensionValue = 7,
            }
            private ValueOneofCase valueCase_ = ValueOneofCase.None;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public ValueOneofCase ValueCase {
              get { return valueCase_; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void ClearValue() {
              valueCase_ = ValueOneofCase.None;
              value_ = null;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override bool Equals(object other) {
              return Equals(other as DataSetValue);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool Equals(DataSetValue other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              if (IntValue != other.IntValue) return false;
              if (LongValue != other.LongValue) return false;
              if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(FloatValue, other.FloatValue)) return false;
              if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(DoubleValue, other.DoubleValue)) return false;
              if (BooleanValue != other.BooleanValue) return false;
              if (StringValue != other.StringValue) return false;
              if (!object.Equals(ExtensionValue, other.ExtensionValue)) return false;
              if (ValueCase != other.ValueCase) return false;
              return Equals(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override int GetHashCode() {
              int hash = 1;
              if (HasIntValue) hash ^= IntValue.GetHashCode();
              if (HasLongValue) hash ^= LongValue.GetHashCode();
              if (HasFloatValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(FloatValue);
              if (HasDoubleValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(DoubleValue);
              if (HasBooleanValue) hash ^= BooleanValue.GetHashCode();
              if (HasStringValue) hash ^= StringValue.GetHashCode();
              if (valueCase_ == ValueOneofCase.ExtensionValue) hash ^= ExtensionValue.GetHashCode();
              hash ^= (int) valueCase_;
              if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
              }
              return hash;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override string ToString() {
              return pb::JsonFormatter.ToDiagnosticString(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void WriteTo(pb::CodedOutputStream output) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              output.WriteRawMessage(this);
            #else
              if (HasIntValue) {
                output.WriteRawTag(8);
                output.WriteUInt32(IntValue);
              }
              if (HasLongValue) {
                output.WriteRawTag(16);
                output.WriteUInt64(LongValue);
              }
              if (HasFloatValue) {
                output.WriteRawTag(29);
                output.WriteFloat(FloatValue);
              }
              if (HasDoubleValue) {
                output.WriteRawTag(33);
                output.WriteDouble(DoubleValue);
              }
              if (HasBooleanValue) {
                output.WriteRawTag(40);
                output.WriteBool(BooleanValue);
              }
              if (HasStringValue) {
                output.WriteRawTag(50);
                output.WriteString(StringValue);
              }
              if (valueCase_ == ValueOneofCase.ExtensionValue) {
                output.WriteRawTag(58);
                output.WriteMessage(ExtensionValue);
              }
              if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
              if (HasIntValue) {
                output.WriteRawTag(8);
                output.WriteUInt32(IntValue);
              }
              if (HasLongValue) {
                output.WriteRawTag(16);
                output.WriteUInt64(LongValue);
              }
              if (HasFloatValue) {
                output.WriteRawTag(29);
                output.WriteFloat(FloatValue);
              }
              if (HasDoubleValue) {
                output.WriteRawTag(33);
                output.WriteDouble(DoubleValue);
              }
              if (HasBooleanValue) {
                output.WriteRawTag(40);
                output.WriteBool(BooleanValue);
              }
              if (HasStringValue) {
                output.WriteRawTag(50);
                output.WriteString(StringValue);
              }
              if (valueCase_ == ValueOneofCase.ExtensionValue) {
                output.WriteRawTag(58);
                output.WriteMessage(ExtensionValue);
              }
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }
            #endif

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public int CalculateSize() {
              int size = 0;
              if (HasIntValue) {
                size += 1 + pb::CodedOutputStream.ComputeUInt32Size(IntValue);
              }
              if (HasLongValue) {
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(LongValue);
              }
              if (HasFloatValue) {
                size += 1 + 4;
              }
              if (HasDoubleValue) {
                size += 1 + 8;
              }
              if (HasBooleanValue) {
                size += 1 + 1;
              }
              if (HasStringValue) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(StringValue);
              }
              if (valueCase_ == ValueOneofCase.ExtensionValue) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExtensionValue);
              }
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(DataSetValue other) {
              if (other == null) {
                return;
              }
              switch (other.ValueCase) {
                case ValueOneofCase.IntValue:
                  IntValue = other.IntValue;
                  break;
                case ValueOneofCase.LongValue:
                  LongValue = other.LongValue;
                  break;
                case ValueOneofCase.FloatValue:
                  FloatValue = other.FloatValue;
                  break;
                case ValueOneofCase.DoubleValue:
                  DoubleValue = other.DoubleValue;
                  break;
                case ValueOneofCase.BooleanValue:
                  BooleanValue = other.BooleanValue;
                  break;
                case ValueOneofCase.StringValue:
                  StringValue = other.StringValue;
                  break;
                case ValueOneofCase.ExtensionValue:
                  if (ExtensionValue == null) {
                    ExtensionValue = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue.Types.DataSetValueExtension();
                  }
                  ExtensionValue.MergeFrom(other.ExtensionValue);
                  break;
              }

              _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(pb::CodedInputStream input) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              input.ReadRawMessage(this);
            #else
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                    break;
                  case 8: {
                    IntValue = input.ReadUInt32();
                    break;
                  }
                  case 16: {
                    LongValue = input.ReadUInt64();
                    break;
                  }
                  case 29: {
                    FloatValue = input.ReadFloat();
                    break;
                  }
                  case 33: {
                    DoubleValue = input.ReadDouble();
                    break;
                  }
                  case 40: {
                    BooleanValue = input.ReadBool();
                    break;
                  }
                  case 50: {
                    StringValue = input.ReadString();
                    break;
                  }
                  case 58: {
                    global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue.Types.DataSetValueExtension subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue.Types.DataSetValueExtension();
                    if (valueCase_ == ValueOneofCase.ExtensionValue) {
                      subBuilder.MergeFrom(ExtensionValue);
                    }
                    input.ReadMessage(subBuilder);
                    ExtensionValue = subBuilder;
                    break;
                  }
                }
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                  case 8: {
                    IntValue = input.ReadUInt32();
                    break;
                  }
                  case 16: {
                    LongValue = input.ReadUInt64();
                    break;
                  }
                  case 29: {
                    FloatValue = input.ReadFloat();
                    break;
                  }
                  case 33: {
                    DoubleValue = input.ReadDouble();
                    break;
                  }
                  case 40: {
                    BooleanValue = input.ReadBool();
                    break;
                  }
                  case 50: {
                    StringValue = input.ReadString();
                    break;
                  }
                  case 58: {
                    global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue.Types.DataSetValueExtension subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue.Types.DataSetValueExtension();
                    if (valueCase_ == ValueOneofCase.ExtensionValue) {
                      subBuilder.MergeFrom(ExtensionValue);
                    }
                    input.ReadMessage(subBuilder);
                    ExtensionValue = subBuilder;
                    break;
                  }
                }
              }
            }
            #endif

            #region Nested types
            /// <summary>Container for nested types declared in the DataSetValue message type.</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static partial class Types {
              [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
              public sealed partial class DataSetValueExtension : pb::IMessage<DataSetValueExtension>
              #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                  , pb::IBufferMessage
              #endif
              {
                private static readonly pb::MessageParser<DataSetValueExtension> _parser = new pb::MessageParser<DataSetValueExtension>(() => new DataSetValueExtension());
                private pb::UnknownFieldSet _unknownFields;
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public static pb::MessageParser<DataSetValueExtension> Parser { get { return _parser; } }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public static pbr::MessageDescriptor Descriptor {
                  get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue.Descriptor.NestedTypes[0]; }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                pbr::MessageDescriptor pb::IMessage.Descriptor {
                  get { return Descriptor; }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public DataSetValueExtension() {
                  OnConstruction();
                }

                partial void OnConstruction();

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public DataSetValueExtension(DataSetValueExtension other) : this() {
                  details_ = other.details_.Clone();
                  _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public DataSetValueExtension Clone() {
                  return new DataSetValueExtension(this);
                }

                /// <summary>Field number for the "details" field.</summary>
                public const int DetailsFieldNumber = 1;
                private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
                    = pb::FieldCodec.ForMessage(10, global::Google.Protobuf.WellKnownTypes.Any.Parser);
                private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
                  get { return details_; }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public override bool Equals(object other) {
                  return Equals(other as DataSetValueExtension);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public bool Equals(DataSetValueExtension other) {
                  if (ReferenceEquals(other, null)) {
                    return false;
                  }
                  if (ReferenceEquals(other, this)) {
                    return true;
                  }
                  if(!details_.Equals(other.details_)) return false;
                  return Equals(_unknownFields, other._unknownFields);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public override int GetHashCode() {
                  int hash = 1;
                  hash ^= details_.GetHashCode();
                  if (_unknownFields != null) {
                    hash ^= _unknownFields.GetHashCode();
                  }
                  return hash;
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public override string ToString() {
                  return pb::JsonFormatter.ToDiagnosticString(this);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public void WriteTo(pb::CodedOutputStream output) {
                #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                  output.WriteRawMessage(this);
                #else
                  details_.WriteTo(output, _repeated_details_codec);
                  if (_unknownFields != null) {
                    _unknownFields.WriteTo(output);
                  }
                #endif
                }

                #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
                  details_.WriteTo(ref output, _repeated_details_codec);
                  if (_unknownFields != null) {
                    _unknownFields.WriteTo(ref output);
                  }
                }
                #endif

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public int CalculateSize() {
                  int size = 0;
                  size += details_.CalculateSize(_repeated_details_codec);
                  if (_unknownFields != null) {
                    size += _unknownFields.CalculateSize();
                  }
                  return size;
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public void MergeFrom(DataSetValueExtension other) {
                  if (other == null) {
                    return;
                  }
                  details_.Add(other.details_);
                  _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                public void MergeFrom(pb::CodedInputStream input) {
                #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                  input.ReadRawMessage(this);
                #else
                  uint tag;
                  while ((tag = input.ReadTag()) != 0) {
                  if ((tag & 7) == 4) {
                    // Abort on any end group tag.
                    return;
                  }
                  switch(tag) {
                      default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                      case 10: {
                        details_.AddEntriesFrom(input, _repeated_details_codec);
                        break;
                      }
                    }
                  }
                #endif
                }

                #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
                void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
                  uint tag;
                  while ((tag = input.ReadTag()) != 0) {
                  if ((tag & 7) == 4) {
                    // Abort on any end group tag.
                    return;
                  }
                  switch(tag) {
                      default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                      case 10: {
                        details_.AddEntriesFrom(ref input, _repeated_details_codec);
                        break;
                      }
                    }
                  }
                }
                #endif

              }

            }
            #endregion

          }

          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed partial class Row : pb::IMessage<Row>
          #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              , pb::IBufferMessage
          #endif
          {
            private static readonly pb::MessageParser<Row> _parser = new pb::MessageParser<Row>(() => new Row());
            private pb::UnknownFieldSet _unknownFields;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pb::MessageParser<Row> Parser { get { return _parser; } }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pbr::MessageDescriptor Descriptor {
              get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Descriptor.NestedTypes[1]; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public Row() {
              OnConstruction();
            }

            partial void OnConstruction();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public Row(Row other) : this() {
              elements_ = other.elements_.Clone();
              details_ = other.details_.Clone();
              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public Row Clone() {
              return new Row(this);
            }

            /// <summary>Field number for the "elements" field.</summary>
            public const int ElementsFieldNumber = 1;
            private static readonly pb::FieldCodec<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue> _repeated_elements_codec
                = pb::FieldCodec.ForMessage(10, global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue.Parser);
            private readonly pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue> elements_ = new pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue>();
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types.DataSetValue> Elements {
              get { return elements_; }
            }

            /// <summary>Field number for the "details" field.</summary>
            public const int DetailsFieldNumber = 2;
            private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
                = pb::FieldCodec.ForMessage(18, global::Google.Protobuf.WellKnownTypes.Any.Parser);
            private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
              get { return details_; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override bool Equals(object other) {
              return Equals(other as Row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool Equals(Row other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              if(!elements_.Equals(other.elements_)) return false;
              if(!details_.Equals(other.details_)) return false;
              return Equals(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override int GetHashCode() {
              int hash = 1;
              hash ^= elements_.GetHashCode();
              hash ^= details_.GetHashCode();
              if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
              }
              return hash;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override string ToString() {
              return pb::JsonFormatter.ToDiagnosticString(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void WriteTo(pb::CodedOutputStream output) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              output.WriteRawMessage(this);
            #else
              elements_.WriteTo(output, _repeated_elements_codec);
              details_.WriteTo(output, _repeated_details_codec);
              if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
              elements_.WriteTo(ref output, _repeated_elements_codec);
              details_.WriteTo(ref output, _repeated_details_codec);
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }
            #endif

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public int CalculateSize() {
              int size = 0;
              size += elements_.CalculateSize(_repeated_elements_codec);
              size += details_.CalculateSize(_repeated_details_codec);
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(Row other) {
              if (other == null) {
                return;
              }
              elements_.Add(other.elements_);
              details_.Add(other.details_);
              _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(pb::CodedInputStream input) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              input.ReadRawMessage(this);
            #else
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                    break;
                  case 10: {
                    elements_.AddEntriesFrom(input, _repeated_elements_codec);
                    break;
                  }
                  case 18: {
                    details_.AddEntriesFrom(input, _repeated_details_codec);
                    break;
                  }
                }
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                  case 10: {
                    elements_.AddEntriesFrom(ref input, _repeated_elements_codec);
                    break;
                  }
                  case 18: {
                    details_.AddEntriesFrom(ref input, _repeated_details_codec);
                    break;
                  }
                }
              }
            }
            #endif

          }

        }
        #endregion

      }

      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed partial class PropertyValue : pb::IMessage<PropertyValue>
      #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          , pb::IBufferMessage
      #endif
      {
        private static readonly pb::MessageParser<PropertyValue> _parser = new pb::MessageParser<PropertyValue>(() => new PropertyValue());
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<PropertyValue> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Descriptor.NestedTypes[2]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public PropertyValue() {
          OnConstruction();
        }

        partial void OnConstruction();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public PropertyValue(PropertyValue other) : this() {
          type_ = other.type_;
          isNull_ = other.isNull_;
          switch (other.ValueCase) {
            case ValueOneofCase.IntValue:
              IntValue = other.IntValue;
              break;
            case ValueOneofCase.LongValue:
              LongValue = other.LongValue;
              break;
            case ValueOneofCase.FloatValue:
              FloatValue = other.FloatValue;
              break;
            case ValueOneofCase.DoubleValue:
              DoubleValue = other.DoubleValue;
              break;
            case ValueOneofCase.BooleanValue:
              BooleanValue = other.BooleanValue;
              break;
            case ValueOneofCase.StringValue:
              StringValue = other.StringValue;
              break;
            case ValueOneofCase.PropertysetValue:
              PropertysetValue = other.PropertysetValue.Clone();
              break;
            case ValueOneofCase.PropertysetsValue:
              PropertysetsValue = other.PropertysetsValue.Clone();
              break;
            case ValueOneofCase.ExtensionValue:
              ExtensionValue = other.ExtensionValue.Clone();
              break;
          }

          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public PropertyValue Clone() {
          return new PropertyValue(this);
        }

        /// <summary>Field number for the "type" field.</summary>
        public const int TypeFieldNumber = 1;
        private uint type_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public uint Type {
          get { return type_; }
          set {
            type_ = value;
          }
        }

        /// <summary>Field number for the "is_null" field.</summary>
        public const int IsNullFieldNumber = 2;
        private bool isNull_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool IsNull {
          get { return isNull_; }
          set {
            isNull_ = value;
          }
        }

        /// <summary>Field number for the "int_value" field.</summary>
        public const int IntValueFieldNumber = 3;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public uint IntValue {
          get { return HasIntValue ? (uint) value_ : 0; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.IntValue;
          }
        }
        /// <summary>Gets whether the "int_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasIntValue {
          get { return valueCase_ == ValueOneofCase.IntValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "int_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearIntValue() {
          if (HasIntValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "long_value" field.</summary>
        public const int LongValueFieldNumber = 4;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong LongValue {
          get { return HasLongValue ? (ulong) value_ : 0UL; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.LongValue;
          }
        }
        /// <summary>Gets whether the "long_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasLongValue {
          get { return valueCase_ == ValueOneofCase.LongValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "long_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearLongValue() {
          if (HasLongValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "float_value" field.</summary>
        public const int FloatValueFieldNumber = 5;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public float FloatValue {
          get { return HasFloatValue ? (float) value_ : 0F; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.FloatValue;
          }
        }
        /// <summary>Gets whether the "float_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasFloatValue {
          get { return valueCase_ == ValueOneofCase.FloatValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "float_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearFloatValue() {
          if (HasFloatValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "double_value" field.</summary>
        public const int DoubleValueFieldNumber = 6;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public double DoubleValue {
          get { return HasDoubleValue ? (double) value_ : 0D; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.DoubleValue;
          }
        }
        /// <summary>Gets whether the "double_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasDoubleValue {
          get { return valueCase_ == ValueOneofCase.DoubleValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "double_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearDoubleValue() {
          if (HasDoubleValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "boolean_value" field.</summary>
        public const int BooleanValueFieldNumber = 7;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool BooleanValue {
          get { return HasBooleanValue ? (bool) value_ : false; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.BooleanValue;
          }
        }
        /// <summary>Gets whether the "boolean_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasBooleanValue {
          get { return valueCase_ == ValueOneofCase.BooleanValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "boolean_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearBooleanValue() {
          if (HasBooleanValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "string_value" field.</summary>
        public const int StringValueFieldNumber = 8;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string StringValue {
          get { return HasStringValue ? (string) value_ : ""; }
          set {
            value_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            valueCase_ = ValueOneofCase.StringValue;
          }
        }
        /// <summary>Gets whether the "string_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasStringValue {
          get { return valueCase_ == ValueOneofCase.StringValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "string_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearStringValue() {
          if (HasStringValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "propertyset_value" field.</summary>
        public const int PropertysetValueFieldNumber = 9;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet PropertysetValue {
          get { return valueCase_ == ValueOneofCase.PropertysetValue ? (global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet) value_ : null; }
          set {
            value_ = value;
            valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.PropertysetValue;
          }
        }

        /// <summary>Field number for the "propertysets_value" field.</summary>
        public const int PropertysetsValueFieldNumber = 10;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySetList PropertysetsValue {
          get { return valueCase_ == ValueOneofCase.PropertysetsValue ? (global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySetList) value_ : null; }
          set {
            value_ = value;
            valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.PropertysetsValue;
          }
        }

        /// <summary>Field number for the "extension_value" field.</summary>
        public const int ExtensionValueFieldNumber = 11;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue.Types.PropertyValueExtension ExtensionValue {
          get { return valueCase_ == ValueOneofCase.ExtensionValue ? (global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue.Types.PropertyValueExtension) value_ : null; }
          set {
            value_ = value;
            valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.ExtensionValue;
          }
        }

        private object value_;
        /// <summary>Enum of possible cases for the "value" oneof.</summary>
        public enum ValueOneofCase {
          None = 0,
          IntValue = 3,
          LongValue = 4,
          FloatValue = 5,
          DoubleValue = 6,
          BooleanValue = 7,
          StringValue = 8,
          PropertysetValue = 9,
          PropertysetsValue = 10,
          ExtensionValue = 11,
        }
        private ValueOneofCase valueCase_ = ValueOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ValueOneofCase ValueCase {
          get { return valueCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearValue() {
          valueCase_ = ValueOneofCase.None;
          value_ = null;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as PropertyValue);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(PropertyValue other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Type != other.Type) return false;
          if (IsNull != other.IsNull) return false;
          if (IntValue != other.IntValue) return false;
          if (LongValue != other.LongValue) return false;
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(FloatValue, other.FloatValue)) return false;
          if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(DoubleValue, other.DoubleValue)) return false;
          if (BooleanValue != other.BooleanValue) return false;
          if (StringValue != other.StringValue) return false;
          if (!object.Equals(PropertysetValue, other.PropertysetValue)) return false;
          if (!object.Equals(PropertysetsValue, other.PropertysetsValue)) return false;
          if (!object.Equals(ExtensionValue, other.ExtensionValue)) return false;
          if (ValueCase != other.ValueCase) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          if (Type != 0) hash ^= Type.GetHashCode();
          if (IsNull != false) hash ^= IsNull.GetHashCode();
          if (HasIntValue) hash ^= IntValue.GetHashCode();
          if (HasLongValue) hash ^= LongValue.GetHashCode();
          if (HasFloatValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(FloatValue);
          if (HasDoubleValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(DoubleValue);
          if (HasBooleanValue) hash ^= BooleanValue.GetHashCode();
          if (HasStringValue) hash ^= StringValue.GetHashCode();
          if (valueCase_ == ValueOneofCase.PropertysetValue) hash ^= PropertysetValue.GetHashCode();
          if (valueCase_ == ValueOneofCase.PropertysetsValue) hash ^= PropertysetsValue.GetHashCode();
          if (valueCase_ == ValueOneofCase.ExtensionValue) hash ^= ExtensionValue.GetHashCode();
          hash ^= (int) valueCase_;
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          output.WriteRawMessage(this);
        #else
          if (Type != 0) {
            output.WriteRawTag(8);
            output.WriteUInt32(Type);
          }
          if (IsNull != false) {
            output.WriteRawTag(16);
            output.WriteBool(IsNull);
          }
          if (HasIntValue) {
            output.WriteRawTag(24);
            output.WriteUInt32(IntValue);
          }
          if (HasLongValue) {
            output.WriteRawTag(32);
            output.WriteUInt64(LongValue);
          }
          if (HasFloatValue) {
            output.WriteRawTag(45);
            output.WriteFloat(FloatValue);
          }
          if (HasDoubleValue) {
            output.WriteRawTag(49);
            output.WriteDouble(DoubleValue);
          }
          if (HasBooleanValue) {
            output.WriteRawTag(56);
            output.WriteBool(BooleanValue);
          }
          if (HasStringValue) {
            output.WriteRawTag(66);
            output.WriteString(StringValue);
          }
          if (valueCase_ == ValueOneofCase.PropertysetValue) {
            output.WriteRawTag(74);
            output.WriteMessage(PropertysetValue);
          }
          if (valueCase_ == ValueOneofCase.PropertysetsValue) {
            output.WriteRawTag(82);
            output.WriteMessage(PropertysetsValue);
          }
          if (valueCase_ == ValueOneofCase.ExtensionValue) {
            output.WriteRawTag(90);
            output.WriteMessage(ExtensionValue);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (Type != 0) {
            output.WriteRawTag(8);
            output.WriteUInt32(Type);
          }
          if (IsNull != false) {
            output.WriteRawTag(16);
            output.WriteBool(IsNull);
          }
          if (HasIntValue) {
            output.WriteRawTag(24);
            output.WriteUInt32(IntValue);
          }
          if (HasLongValue) {
            output.WriteRawTag(32);
            output.WriteUInt64(LongValue);
          }
          if (HasFloatValue) {
            output.WriteRawTag(45);
            output.WriteFloat(FloatValue);
          }
          if (HasDoubleValue) {
            output.WriteRawTag(49);
            output.WriteDouble(DoubleValue);
          }
          if (HasBooleanValue) {
            output.WriteRawTag(56);
            output.WriteBool(BooleanValue);
          }
          if (HasStringValue) {
            output.WriteRawTag(66);
            output.WriteString(StringValue);
          }
          if (valueCase_ == ValueOneofCase.PropertysetValue) {
            output.WriteRawTag(74);
            output.WriteMessage(PropertysetValue);
          }
          if (valueCase_ == ValueOneofCase.PropertysetsValue) {
            output.WriteRawTag(82);
            output.WriteMessage(PropertysetsValue);
          }
          if (valueCase_ == ValueOneofCase.ExtensionValue) {
            output.WriteRawTag(90);
            output.WriteMessage(ExtensionValue);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }
        #endif

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          if (Type != 0) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Type);
          }
          if (IsNull != false) {
            size += 1 + 1;
          }
          if (HasIntValue) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(IntValue);
          }
          if (HasLongValue) {
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(LongValue);
          }
          if (HasFloatValue) {
            size += 1 + 4;
          }
          if (HasDoubleValue) {
            size += 1 + 8;
          }
          if (HasBooleanValue) {
            size += 1 + 1;
          }
          if (HasStringValue) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(StringValue);
          }
          if (valueCase_ == ValueOneofCase.PropertysetValue) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(PropertysetValue);
          }
          if (valueCase_ == ValueOneofCase.PropertysetsValue) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(PropertysetsValue);
          }
          if (valueCase_ == ValueOneofCase.ExtensionValue) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExtensionValue);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(PropertyValue other) {
          if (other == null) {
            return;
          }
          if (other.Type != 0) {
            Type = other.Type;
          }
          if (other.IsNull != false) {
            IsNull = other.IsNull;
          }
          switch (other.ValueCase) {
            case ValueOneofCase.IntValue:
              IntValue = other.IntValue;
              break;
            case ValueOneofCase.LongValue:
              LongValue = other.LongValue;
              break;
            case ValueOneofCase.FloatValue:
              FloatValue = other.FloatValue;
              break;
            case ValueOneofCase.DoubleValue:
              DoubleValue = other.DoubleValue;
              break;
            case ValueOneofCase.BooleanValue:
              BooleanValue = other.BooleanValue;
              break;
            case ValueOneofCase.StringValue:
              StringValue = other.StringValue;
              break;
            case ValueOneofCase.PropertysetValue:
              if (PropertysetValue == null) {
                PropertysetValue = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet();
              }
              PropertysetValue.MergeFrom(other.PropertysetValue);
              break;
            case ValueOneofCase.PropertysetsValue:
              if (PropertysetsValue == null) {
                PropertysetsValue = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySetList();
              }
              PropertysetsValue.MergeFrom(other.PropertysetsValue);
              break;
            case ValueOneofCase.ExtensionValue:
              if (ExtensionValue == null) {
                ExtensionValue = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue.Types.PropertyValueExtension();
              }
              ExtensionValue.MergeFrom(other.ExtensionValue);
              break;
          }

          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          input.ReadRawMessage(this);
        #else
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 8: {
                Type = input.ReadUInt32();
                break;
              }
              case 16: {
                IsNull = input.ReadBool();
                break;
              }
              case 24: {
                IntValue = input.ReadUInt32();
                break;
              }
              case 32: {
                LongValue = input.ReadUInt64();
                break;
              }
              case 45: {
                FloatValue = input.ReadFloat();
                break;
              }
              case 49: {
                DoubleValue = input.ReadDouble();
                break;
              }
              case 56: {
                BooleanValue = input.ReadBool();
                break;
              }
              case 66: {
                StringValue = input.ReadString();
                break;
              }
              case 74: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet();
                if (valueCase_ == ValueOneofCase.PropertysetValue) {
                  subBuilder.MergeFrom(PropertysetValue);
                }
                input.ReadMessage(subBuilder);
                PropertysetValue = subBuilder;
                break;
              }
              case 82: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySetList subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySetList();
                if (valueCase_ == ValueOneofCase.PropertysetsValue) {
                  subBuilder.MergeFrom(PropertysetsValue);
                }
                input.ReadMessage(subBuilder);
                PropertysetsValue = subBuilder;
                break;
              }
              case 90: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue.Types.PropertyValueExtension subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue.Types.PropertyValueExtension();
                if (valueCase_ == ValueOneofCase.ExtensionValue) {
                  subBuilder.MergeFrom(ExtensionValue);
                }
                input.ReadMessage(subBuilder);
                ExtensionValue = subBuilder;
                break;
              }
            }
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                Type = input.ReadUInt32();
                break;
              }
              case 16: {
                IsNull = input.ReadBool();
                break;
              }
              case 24: {
                IntValue = input.ReadUInt32();
                break;
              }
              case 32: {
                LongValue = input.ReadUInt64();
                break;
              }
              case 45: {
                FloatValue = input.ReadFloat();
                break;
              }
              case 49: {
                DoubleValue = input.ReadDouble();
                break;
              }
              case 56: {
                BooleanValue = input.ReadBool();
                break;
              }
              case 66: {
                StringValue = input.ReadString();
                break;
              }
              case 74: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet();
                if (valueCase_ == ValueOneofCase.PropertysetValue) {
                  subBuilder.MergeFrom(PropertysetValue);
                }
                input.ReadMessage(subBuilder);
                PropertysetValue = subBuilder;
                break;
              }
              case 82: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySetList subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySetList();
                if (valueCase_ == ValueOneofCase.PropertysetsValue) {
                  subBuilder.MergeFrom(PropertysetsValue);
                }
                input.ReadMessage(subBuilder);
                PropertysetsValue = subBuilder;
                break;
              }
              case 90: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue.Types.PropertyValueExtension subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue.Types.PropertyValueExtension();
                if (valueCase_ == ValueOneofCase.ExtensionValue) {
                  subBuilder.MergeFrom(ExtensionValue);
                }
                input.ReadMessage(subBuilder);
                ExtensionValue = subBuilder;
                break;
              }
            }
          }
        }
        #endif

        #region Nested types
        /// <summary>Container for nested types declared in the PropertyValue message type.</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static partial class Types {
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed partial class PropertyValueExtension : pb::IMessage<PropertyValueExtension>
          #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              , pb::IBufferMessage
          #endif
          {
            private static readonly pb::MessageParser<PropertyValueExtension> _parser = new pb::MessageParser<PropertyValueExtension>(() => new PropertyValueExtension());
            private pb::UnknownFieldSet _unknownFields;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pb::MessageParser<PropertyValueExtension> Parser { get { return _parser; } }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pbr::MessageDescriptor Descriptor {
              get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue.Descriptor.NestedTypes[0]; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public PropertyValueExtension() {
              OnConstruction();
            }

            partial void OnConstruction();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public PropertyValueExtension(PropertyValueExtension other) : this() {
              details_ = other.details_.Clone();
              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public PropertyValueExtension Clone() {
              return new PropertyValueExtension(this);
            }

            /// <summary>Field number for the "details" field.</summary>
            public const int DetailsFieldNumber = 1;
            private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
                = pb::FieldCodec.ForMessage(10, global::Google.Protobuf.WellKnownTypes.Any.Parser);
            private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
              get { return details_; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override bool Equals(object other) {
              return Equals(other as PropertyValueExtension);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool Equals(PropertyValueExtension other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              if(!details_.Equals(other.details_)) return false;
              return Equals(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override int GetHashCode() {
              int hash = 1;
              hash ^= details_.GetHashCode();
              if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
              }
              return hash;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override string ToString() {
              return pb::JsonFormatter.ToDiagnosticString(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void WriteTo(pb::CodedOutputStream output) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              output.WriteRawMessage(this);
            #else
              details_.WriteTo(output, _repeated_details_codec);
              if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
              details_.WriteTo(ref output, _repeated_details_codec);
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }
            #endif

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public int CalculateSize() {
              int size = 0;
              size += details_.CalculateSize(_repeated_details_codec);
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(PropertyValueExtension other) {
              if (other == null) {
                return;
              }
              details_.Add(other.details_);
              _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(pb::CodedInputStream input) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              input.ReadRawMessage(this);
            #else
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                    break;
                  case 10: {
                    details_.AddEntriesFrom(input, _repeated_details_codec);
                    break;
                  }
                }
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                  case 10: {
                    details_.AddEntriesFrom(ref input, _repeated_details_codec);
                    break;
                  }
                }
              }
            }
            #endif

          }

        }
        #endregion

      }

      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed partial class PropertySet : pb::IMessage<PropertySet>
      #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          , pb::IBufferMessage
      #endif
      {
        private static readonly pb::MessageParser<PropertySet> _parser = new pb::MessageParser<PropertySet>(() => new PropertySet());
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<PropertySet> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Descriptor.NestedTypes[3]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public PropertySet() {
          OnConstruction();
        }

        partial void OnConstruction();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public PropertySet(PropertySet other) : this() {
          keys_ = other.keys_.Clone();
          values_ = other.values_.Clone();
          details_ = other.details_.Clone();
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public PropertySet Clone() {
          return new PropertySet(this);
        }

        /// <summary>Field number for the "keys" field.</summary>
        public const int KeysFieldNumber = 1;
        private static readonly pb::FieldCodec<string> _repeated_keys_codec
            = pb::FieldCodec.ForString(10);
        private readonly pbc::RepeatedField<string> keys_ = new pbc::RepeatedField<string>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<string> Keys {
          get { return keys_; }
        }

        /// <summary>Field number for the "values" field.</summary>
        public const int ValuesFieldNumber = 2;
        private static readonly pb::FieldCodec<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue> _repeated_values_codec
            = pb::FieldCodec.ForMessage(18, global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue.Parser);
        private readonly pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue> values_ = new pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertyValue> Values {
          get { return values_; }
        }

        /// <summary>Field number for the "details" field.</summary>
        public const int DetailsFieldNumber = 3;
        private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
            = pb::FieldCodec.ForMessage(26, global::Google.Protobuf.WellKnownTypes.Any.Parser);
        private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
          get { return details_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as PropertySet);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(PropertySet other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if(!keys_.Equals(other.keys_)) return false;
          if(!values_.Equals(other.values_)) return false;
          if(!details_.Equals(other.details_)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          hash ^= keys_.GetHashCode();
          hash ^= values_.GetHashCode();
          hash ^= details_.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          output.WriteRawMessage(this);
        #else
          keys_.WriteTo(output, _repeated_keys_codec);
          values_.WriteTo(output, _repeated_values_codec);
          details_.WriteTo(output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          keys_.WriteTo(ref output, _repeated_keys_codec);
          values_.WriteTo(ref output, _repeated_values_codec);
          details_.WriteTo(ref output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }
        #endif

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          size += keys_.CalculateSize(_repeated_keys_codec);
          size += values_.CalculateSize(_repeated_values_codec);
          size += details_.CalculateSize(_repeated_details_codec);
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(PropertySet other) {
          if (other == null) {
            return;
          }
          keys_.Add(other.keys_);
          values_.Add(other.values_);
          details_.Add(other.details_);
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          input.ReadRawMessage(this);
        #else
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 10: {
                keys_.AddEntriesFrom(input, _repeated_keys_codec);
                break;
              }
              case 18: {
                values_.AddEntriesFrom(input, _repeated_values_codec);
                break;
              }
              case 26: {
                details_.AddEntriesFrom(input, _repeated_details_codec);
                break;
              }
            }
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 10: {
                keys_.AddEntriesFrom(ref input, _repeated_keys_codec);
                break;
              }
              case 18: {
                values_.AddEntriesFrom(ref input, _repeated_values_codec);
                break;
              }
              case 26: {
                details_.AddEntriesFrom(ref input, _repeated_details_codec);
                break;
              }
            }
          }
        }
        #endif

      }

      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed partial class PropertySetList : pb::IMessage<PropertySetList>
      #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          , pb::IBufferMessage
      #endif
      {
        private static readonly pb::MessageParser<PropertySetList> _parser = new pb::MessageParser<PropertySetList>(() => new PropertySetList());
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<PropertySetList> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Descriptor.NestedTypes[4]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public PropertySetList() {
          OnConstruction();
        }

        partial void OnConstruction();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public PropertySetList(PropertySetList other) : this() {
          propertyset_ = other.propertyset_.Clone();
          details_ = other.details_.Clone();
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public PropertySetList Clone() {
          return new PropertySetList(this);
        }

        /// <summary>Field number for the "propertyset" field.</summary>
        public const int PropertysetFieldNumber = 1;
        private static readonly pb::FieldCodec<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet> _repeated_propertyset_codec
            = pb::FieldCodec.ForMessage(10, global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet.Parser);
        private readonly pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet> propertyset_ = new pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet> Propertyset {
          get { return propertyset_; }
        }

        /// <summary>Field number for the "details" field.</summary>
        public const int DetailsFieldNumber = 2;
        private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
            = pb::FieldCodec.ForMessage(18, global::Google.Protobuf.WellKnownTypes.Any.Parser);
        private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
          get { return details_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as PropertySetList);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(PropertySetList other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if(!propertyset_.Equals(other.propertyset_)) return false;
          if(!details_.Equals(other.details_)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          hash ^= propertyset_.GetHashCode();
          hash ^= details_.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          output.WriteRawMessage(this);
        #else
          propertyset_.WriteTo(output, _repeated_propertyset_codec);
          details_.WriteTo(output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          propertyset_.WriteTo(ref output, _repeated_propertyset_codec);
          details_.WriteTo(ref output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }
        #endif

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          size += propertyset_.CalculateSize(_repeated_propertyset_codec);
          size += details_.CalculateSize(_repeated_details_codec);
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(PropertySetList other) {
          if (other == null) {
            return;
          }
          propertyset_.Add(other.propertyset_);
          details_.Add(other.details_);
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          input.ReadRawMessage(this);
        #else
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 10: {
                propertyset_.AddEntriesFrom(input, _repeated_propertyset_codec);
                break;
              }
              case 18: {
                details_.AddEntriesFrom(input, _repeated_details_codec);
                break;
              }
            }
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 10: {
                propertyset_.AddEntriesFrom(ref input, _repeated_propertyset_codec);
                break;
              }
              case 18: {
                details_.AddEntriesFrom(ref input, _repeated_details_codec);
                break;
              }
            }
          }
        }
        #endif

      }

      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed partial class MetaData : pb::IMessage<MetaData>
      #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          , pb::IBufferMessage
      #endif
      {
        private static readonly pb::MessageParser<MetaData> _parser = new pb::MessageParser<MetaData>(() => new MetaData());
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<MetaData> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Descriptor.NestedTypes[5]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MetaData() {
          OnConstruction();
        }

        partial void OnConstruction();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MetaData(MetaData other) : this() {
          isMultiPart_ = other.isMultiPart_;
          contentType_ = other.contentType_;
          size_ = other.size_;
          seq_ = other.seq_;
          fileName_ = other.fileName_;
          fileType_ = other.fileType_;
          md5_ = other.md5_;
          description_ = other.description_;
          details_ = other.details_.Clone();
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MetaData Clone() {
          return new MetaData(this);
        }

        /// <summary>Field number for the "is_multi_part" field.</summary>
        public const int IsMultiPartFieldNumber = 1;
        private bool isMultiPart_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool IsMultiPart {
          get { return isMultiPart_; }
          set {
            isMultiPart_ = value;
          }
        }

        /// <summary>Field number for the "content_type" field.</summary>
        public const int ContentTypeFieldNumber = 2;
        private string contentType_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string ContentType {
          get { return contentType_; }
          set {
            contentType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "size" field.</summary>
        public const int SizeFieldNumber = 3;
        private ulong size_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong Size {
          get { return size_; }
          set {
            size_ = value;
          }
        }

        /// <summary>Field number for the "seq" field.</summary>
        public const int SeqFieldNumber = 4;
        private ulong seq_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong Seq {
          get { return seq_; }
          set {
            seq_ = value;
          }
        }

        /// <summary>Field number for the "file_name" field.</summary>
        public const int FileNameFieldNumber = 5;
        private string fileName_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string FileName {
          get { return fileName_; }
          set {
            fileName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "file_type" field.</summary>
        public const int FileTypeFieldNumber = 6;
        private string fileType_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string FileType {
          get { return fileType_; }
          set {
            fileType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "md5" field.</summary>
        public const int Md5FieldNumber = 7;
        private string md5_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string Md5 {
          get { return md5_; }
          set {
            md5_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "description" field.</summary>
        public const int DescriptionFieldNumber = 8;
        private string description_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string Description {
          get { return description_; }
          set {
            description_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "details" field.</summary>
        public const int DetailsFieldNumber = 9;
        private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
            = pb::FieldCodec.ForMessage(74, global::Google.Protobuf.WellKnownTypes.Any.Parser);
        private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
          get { return details_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as MetaData);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(MetaData other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (IsMultiPart != other.IsMultiPart) return false;
          if (ContentType != other.ContentType) return false;
          if (Size != other.Size) return false;
          if (Seq != other.Seq) return false;
          if (FileName != other.FileName) return false;
          if (FileType != other.FileType) return false;
          if (Md5 != other.Md5) return false;
          if (Description != other.Description) return false;
          if(!details_.Equals(other.details_)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          if (IsMultiPart != false) hash ^= IsMultiPart.GetHashCode();
          if (ContentType.Length != 0) hash ^= ContentType.GetHashCode();
          if (Size != 0UL) hash ^= Size.GetHashCode();
          if (Seq != 0UL) hash ^= Seq.GetHashCode();
          if (FileName.Length != 0) hash ^= FileName.GetHashCode();
          if (FileType.Length != 0) hash ^= FileType.GetHashCode();
          if (Md5.Length != 0) hash ^= Md5.GetHashCode();
          if (Description.Length != 0) hash ^= Description.GetHashCode();
          hash ^= details_.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          output.WriteRawMessage(this);
        #else
          if (IsMultiPart != false) {
            output.WriteRawTag(8);
            output.WriteBool(IsMultiPart);
          }
          if (ContentType.Length != 0) {
            output.WriteRawTag(18);
            output.WriteString(ContentType);
          }
          if (Size != 0UL) {
            output.WriteRawTag(24);
            output.WriteUInt64(Size);
          }
          if (Seq != 0UL) {
            output.WriteRawTag(32);
            output.WriteUInt64(Seq);
          }
          if (FileName.Length != 0) {
            output.WriteRawTag(42);
            output.WriteString(FileName);
          }
          if (FileType.Length != 0) {
            output.WriteRawTag(50);
            output.WriteString(FileType);
          }
          if (Md5.Length != 0) {
            output.WriteRawTag(58);
            output.WriteString(Md5);
          }
          if (Description.Length != 0) {
            output.WriteRawTag(66);
            output.WriteString(Description);
          }
          details_.WriteTo(output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (IsMultiPart != false) {
            output.WriteRawTag(8);
            output.WriteBool(IsMultiPart);
          }
          if (ContentType.Length != 0) {
            output.WriteRawTag(18);
            output.WriteString(ContentType);
          }
          if (Size != 0UL) {
            output.WriteRawTag(24);
            output.WriteUInt64(Size);
          }
          if (Seq != 0UL) {
            output.WriteRawTag(32);
            output.WriteUInt64(Seq);
          }
          if (FileName.Length != 0) {
            output.WriteRawTag(42);
            output.WriteString(FileName);
          }
          if (FileType.Length != 0) {
            output.WriteRawTag(50);
            output.WriteString(FileType);
          }
          if (Md5.Length != 0) {
            output.WriteRawTag(58);
            output.WriteString(Md5);
          }
          if (Description.Length != 0) {
            output.WriteRawTag(66);
            output.WriteString(Description);
          }
          details_.WriteTo(ref output, _repeated_details_codec);
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }
        #endif

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          if (IsMultiPart != false) {
            size += 1 + 1;
          }
          if (ContentType.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(ContentType);
          }
          if (Size != 0UL) {
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Size);
          }
          if (Seq != 0UL) {
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Seq);
          }
          if (FileName.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(FileName);
          }
          if (FileType.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(FileType);
          }
          if (Md5.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Md5);
          }
          if (Description.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Description);
          }
          size += details_.CalculateSize(_repeated_details_codec);
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(MetaData other) {
          if (other == null) {
            return;
          }
          if (other.IsMultiPart != false) {
            IsMultiPart = other.IsMultiPart;
          }
          if (other.ContentType.Length != 0) {
            ContentType = other.ContentType;
          }
          if (other.Size != 0UL) {
            Size = other.Size;
          }
          if (other.Seq != 0UL) {
            Seq = other.Seq;
          }
          if (other.FileName.Length != 0) {
            FileName = other.FileName;
          }
          if (other.FileType.Length != 0) {
            FileType = other.FileType;
          }
          if (other.Md5.Length != 0) {
            Md5 = other.Md5;
          }
          if (other.Description.Length != 0) {
            Description = other.Description;
          }
          details_.Add(other.details_);
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          input.ReadRawMessage(this);
        #else
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 8: {
                IsMultiPart = input.ReadBool();
                break;
              }
              case 18: {
                ContentType = input.ReadString();
                break;
              }
              case 24: {
                Size = input.ReadUInt64();
                break;
              }
              case 32: {
                Seq = input.ReadUInt64();
                break;
              }
              case 42: {
                FileName = input.ReadString();
                break;
              }
              case 50: {
                FileType = input.ReadString();
                break;
              }
              case 58: {
                Md5 = input.ReadString();
                break;
              }
              case 66: {
                Description = input.ReadString();
                break;
              }
              case 74: {
                details_.AddEntriesFrom(input, _repeated_details_codec);
                break;
              }
            }
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                IsMultiPart = input.ReadBool();
                break;
              }
              case 18: {
                ContentType = input.ReadString();
                break;
              }
              case 24: {
                Size = input.ReadUInt64();
                break;
              }
              case 32: {
                Seq = input.ReadUInt64();
                break;
              }
              case 42: {
                FileName = input.ReadString();
                break;
              }
              case 50: {
                FileType = input.ReadString();
                break;
              }
              case 58: {
                Md5 = input.ReadString();
                break;
              }
              case 66: {
                Description = input.ReadString();
                break;
              }
              case 74: {
                details_.AddEntriesFrom(ref input, _repeated_details_codec);
                break;
              }
            }
          }
        }
        #endif

      }

      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed partial class Metric : pb::IMessage<Metric>
      #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          , pb::IBufferMessage
      #endif
      {
        private static readonly pb::MessageParser<Metric> _parser = new pb::MessageParser<Metric>(() => new Metric());
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<Metric> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Descriptor.NestedTypes[6]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Metric() {
          OnConstruction();
        }

        partial void OnConstruction();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Metric(Metric other) : this() {
          name_ = other.name_;
          alias_ = other.alias_;
          timestamp_ = other.timestamp_;
          datatype_ = other.datatype_;
          isHistorical_ = other.isHistorical_;
          isTransient_ = other.isTransient_;
          isNull_ = other.isNull_;
          metadata_ = other.metadata_ != null ? other.metadata_.Clone() : null;
          properties_ = other.properties_ != null ? other.properties_.Clone() : null;
          switch (other.ValueCase) {
            case ValueOneofCase.IntValue:
              IntValue = other.IntValue;
              break;
            case ValueOneofCase.LongValue:
              LongValue = other.LongValue;
              break;
            case ValueOneofCase.FloatValue:
              FloatValue = other.FloatValue;
              break;
            case ValueOneofCase.DoubleValue:
              DoubleValue = other.DoubleValue;
              break;
            case ValueOneofCase.BooleanValue:
              BooleanValue = other.BooleanValue;
              break;
            case ValueOneofCase.StringValue:
              StringValue = other.StringValue;
              break;
            case ValueOneofCase.BytesValue:
              BytesValue = other.BytesValue;
              break;
            case ValueOneofCase.DatasetValue:
              DatasetValue = other.DatasetValue.Clone();
              break;
            case ValueOneofCase.TemplateValue:
              TemplateValue = other.TemplateValue.Clone();
              break;
            case ValueOneofCase.ExtensionValue:
              ExtensionValue = other.ExtensionValue.Clone();
              break;
          }

          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Metric Clone() {
          return new Metric(this);
        }

        /// <summary>Field number for the "name" field.</summary>
        public const int NameFieldNumber = 1;
        private string name_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string Name {
          get { return name_; }
          set {
            name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "alias" field.</summary>
        public const int AliasFieldNumber = 2;
        private ulong alias_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong Alias {
          get { return alias_; }
          set {
            alias_ = value;
          }
        }

        /// <summary>Field number for the "timestamp" field.</summary>
        public const int TimestampFieldNumber = 3;
        private ulong timestamp_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong Timestamp {
          get { return timestamp_; }
          set {
            timestamp_ = value;
          }
        }

        /// <summary>Field number for the "datatype" field.</summary>
        public const int DatatypeFieldNumber = 4;
        private uint datatype_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public uint Datatype {
          get { return datatype_; }
          set {
            datatype_ = value;
          }
        }

        /// <summary>Field number for the "is_historical" field.</summary>
        public const int IsHistoricalFieldNumber = 5;
        private bool isHistorical_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool IsHistorical {
          get { return isHistorical_; }
          set {
            isHistorical_ = value;
          }
        }

        /// <summary>Field number for the "is_transient" field.</summary>
        public const int IsTransientFieldNumber = 6;
        private bool isTransient_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool IsTransient {
          get { return isTransient_; }
          set {
            isTransient_ = value;
          }
        }

        /// <summary>Field number for the "is_null" field.</summary>
        public const int IsNullFieldNumber = 7;
        private bool isNull_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool IsNull {
          get { return isNull_; }
          set {
            isNull_ = value;
          }
        }

        /// <summary>Field number for the "metadata" field.</summary>
        public const int MetadataFieldNumber = 8;
        private global::Org.Eclipse.Tahu.Protobuf.Payload.Types.MetaData metadata_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.MetaData Metadata {
          get { return metadata_; }
          set {
            metadata_ = value;
          }
        }

        /// <summary>Field number for the "properties" field.</summary>
        public const int PropertiesFieldNumber = 9;
        private global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet properties_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet Properties {
          get { return properties_; }
          set {
            properties_ = value;
          }
        }

        /// <summary>Field number for the "int_value" field.</summary>
        public const int IntValueFieldNumber = 10;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public uint IntValue {
          get { return HasIntValue ? (uint) value_ : 0; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.IntValue;
          }
        }
        /// <summary>Gets whether the "int_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasIntValue {
          get { return valueCase_ == ValueOneofCase.IntValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "int_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearIntValue() {
          if (HasIntValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "long_value" field.</summary>
        public const int LongValueFieldNumber = 11;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong LongValue {
          get { return HasLongValue ? (ulong) value_ : 0UL; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.LongValue;
          }
        }
        /// <summary>Gets whether the "long_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasLongValue {
          get { return valueCase_ == ValueOneofCase.LongValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "long_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearLongValue() {
          if (HasLongValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "float_value" field.</summary>
        public const int FloatValueFieldNumber = 12;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public float FloatValue {
          get { return HasFloatValue ? (float) value_ : 0F; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.FloatValue;
          }
        }
        /// <summary>Gets whether the "float_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasFloatValue {
          get { return valueCase_ == ValueOneofCase.FloatValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "float_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearFloatValue() {
          if (HasFloatValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "double_value" field.</summary>
        public const int DoubleValueFieldNumber = 13;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public double DoubleValue {
          get { return HasDoubleValue ? (double) value_ : 0D; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.DoubleValue;
          }
        }
        /// <summary>Gets whether the "double_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasDoubleValue {
          get { return valueCase_ == ValueOneofCase.DoubleValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "double_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearDoubleValue() {
          if (HasDoubleValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "boolean_value" field.</summary>
        public const int BooleanValueFieldNumber = 14;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool BooleanValue {
          get { return HasBooleanValue ? (bool) value_ : false; }
          set {
            value_ = value;
            valueCase_ = ValueOneofCase.BooleanValue;
          }
        }
        /// <summary>Gets whether the "boolean_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasBooleanValue {
          get { return valueCase_ == ValueOneofCase.BooleanValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "boolean_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearBooleanValue() {
          if (HasBooleanValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "string_value" field.</summary>
        public const int StringValueFieldNumber = 15;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string StringValue {
          get { return HasStringValue ? (string) value_ : ""; }
          set {
            value_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            valueCase_ = ValueOneofCase.StringValue;
          }
        }
        /// <summary>Gets whether the "string_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasStringValue {
          get { return valueCase_ == ValueOneofCase.StringValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "string_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearStringValue() {
          if (HasStringValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "bytes_value" field.</summary>
        public const int BytesValueFieldNumber = 16;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pb::ByteString BytesValue {
          get { return HasBytesValue ? (pb::ByteString) value_ : pb::ByteString.Empty; }
          set {
            value_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            valueCase_ = ValueOneofCase.BytesValue;
          }
        }
        /// <summary>Gets whether the "bytes_value" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasBytesValue {
          get { return valueCase_ == ValueOneofCase.BytesValue; }
        }
        /// <summary> Clears the value of the oneof if it's currently set to "bytes_value" </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearBytesValue() {
          if (HasBytesValue) {
            ClearValue();
          }
        }

        /// <summary>Field number for the "dataset_value" field.</summary>
        public const int DatasetValueFieldNumber = 17;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet DatasetValue {
          get { return valueCase_ == ValueOneofCase.DatasetValue ? (global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet) value_ : null; }
          set {
            value_ = value;
            valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.DatasetValue;
          }
        }

        /// <summary>Field number for the "template_value" field.</summary>
        public const int TemplateValueFieldNumber = 18;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template TemplateValue {
          get { return valueCase_ == ValueOneofCase.TemplateValue ? (global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template) value_ : null; }
          set {
            value_ = value;
            valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.TemplateValue;
          }
        }

        /// <summary>Field number for the "extension_value" field.</summary>
        public const int ExtensionValueFieldNumber = 19;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Types.MetricValueExtension ExtensionValue {
          get { return valueCase_ == ValueOneofCase.ExtensionValue ? (global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Types.MetricValueExtension) value_ : null; }
          set {
            value_ = value;
            valueCase_ = value == null ? ValueOneofCase.None : ValueOneofCase.ExtensionValue;
          }
        }

        private object value_;
        /// <summary>Enum of possible cases for the "value" oneof.</summary>
        public enum ValueOneofCase {
          None = 0,
          IntValue = 10,
          LongValue = 11,
          FloatValue = 12,
          DoubleValue = 13,
          BooleanValue = 14,
          StringValue = 15,
          BytesValue = 16,
          DatasetValue = 17,
          TemplateValue = 18,
          ExtensionValue = 19,
        }
        private ValueOneofCase valueCase_ = ValueOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ValueOneofCase ValueCase {
          get { return valueCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearValue() {
          valueCase_ = ValueOneofCase.None;
          value_ = null;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as Metric);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(Metric other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Name != other.Name) return false;
          if (Alias != other.Alias) return false;
          if (Timestamp != other.Timestamp) return false;
          if (Datatype != other.Datatype) return false;
          if (IsHistorical != other.IsHistorical) return false;
          if (IsTransient != other.IsTransient) return false;
          if (IsNull != other.IsNull) return false;
          if (!object.Equals(Metadata, other.Metadata)) return false;
          if (!object.Equals(Properties, other.Properties)) return false;
          if (IntValue != other.IntValue) return false;
          if (LongValue != other.LongValue) return false;
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(FloatValue, other.FloatValue)) return false;
          if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(DoubleValue, other.DoubleValue)) return false;
          if (BooleanValue != other.BooleanValue) return false;
          if (StringValue != other.StringValue) return false;
          if (BytesValue != other.BytesValue) return false;
          if (!object.Equals(DatasetValue, other.DatasetValue)) return false;
          if (!object.Equals(TemplateValue, other.TemplateValue)) return false;
          if (!object.Equals(ExtensionValue, other.ExtensionValue)) return false;
          if (ValueCase != other.ValueCase) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          if (Name.Length != 0) hash ^= Name.GetHashCode();
          if (Alias != 0UL) hash ^= Alias.GetHashCode();
          if (Timestamp != 0UL) hash ^= Timestamp.GetHashCode();
          if (Datatype != 0) hash ^= Datatype.GetHashCode();
          if (IsHistorical != false) hash ^= IsHistorical.GetHashCode();
          if (IsTransient != false) hash ^= IsTransient.GetHashCode();
          if (IsNull != false) hash ^= IsNull.GetHashCode();
          if (metadata_ != null) hash ^= Metadata.GetHashCode();
          if (properties_ != null) hash ^= Properties.GetHashCode();
          if (HasIntValue) hash ^= IntValue.GetHashCode();
          if (HasLongValue) hash ^= LongValue.GetHashCode();
          if (HasFloatValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(FloatValue);
          if (HasDoubleValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(DoubleValue);
          if (HasBooleanValue) hash ^= BooleanValue.GetHashCode();
          if (HasStringValue) hash ^= StringValue.GetHashCode();
          if (HasBytesValue) hash ^= BytesValue.GetHashCode();
          if (valueCase_ == ValueOneofCase.DatasetValue) hash ^= DatasetValue.GetHashCode();
          if (valueCase_ == ValueOneofCase.TemplateValue) hash ^= TemplateValue.GetHashCode();
          if (valueCase_ == ValueOneofCase.ExtensionValue) hash ^= ExtensionValue.GetHashCode();
          hash ^= (int) valueCase_;
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          output.WriteRawMessage(this);
        #else
          if (Name.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(Name);
          }
          if (Alias != 0UL) {
            output.WriteRawTag(16);
            output.WriteUInt64(Alias);
          }
          if (Timestamp != 0UL) {
            output.WriteRawTag(24);
            output.WriteUInt64(Timestamp);
          }
          if (Datatype != 0) {
            output.WriteRawTag(32);
            output.WriteUInt32(Datatype);
          }
          if (IsHistorical != false) {
            output.WriteRawTag(40);
            output.WriteBool(IsHistorical);
          }
          if (IsTransient != false) {
            output.WriteRawTag(48);
            output.WriteBool(IsTransient);
          }
          if (IsNull != false) {
            output.WriteRawTag(56);
            output.WriteBool(IsNull);
          }
          if (metadata_ != null) {
            output.WriteRawTag(66);
            output.WriteMessage(Metadata);
          }
          if (properties_ != null) {
            output.WriteRawTag(74);
            output.WriteMessage(Properties);
          }
          if (HasIntValue) {
            output.WriteRawTag(80);
            output.WriteUInt32(IntValue);
          }
          if (HasLongValue) {
            output.WriteRawTag(88);
            output.WriteUInt64(LongValue);
          }
          if (HasFloatValue) {
            output.WriteRawTag(101);
            output.WriteFloat(FloatValue);
          }
          if (HasDoubleValue) {
            output.WriteRawTag(105);
            output.WriteDouble(DoubleValue);
          }
          if (HasBooleanValue) {
            output.WriteRawTag(112);
            output.WriteBool(BooleanValue);
          }
          if (HasStringValue) {
            output.WriteRawTag(122);
            output.WriteString(StringValue);
          }
          if (HasBytesValue) {
            output.WriteRawTag(130, 1);
            output.WriteBytes(BytesValue);
          }
          if (valueCase_ == ValueOneofCase.DatasetValue) {
            output.WriteRawTag(138, 1);
            output.WriteMessage(DatasetValue);
          }
          if (valueCase_ == ValueOneofCase.TemplateValue) {
            output.WriteRawTag(146, 1);
            output.WriteMessage(TemplateValue);
          }
          if (valueCase_ == ValueOneofCase.ExtensionValue) {
            output.WriteRawTag(154, 1);
            output.WriteMessage(ExtensionValue);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (Name.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(Name);
          }
          if (Alias != 0UL) {
            output.WriteRawTag(16);
            output.WriteUInt64(Alias);
          }
          if (Timestamp != 0UL) {
            output.WriteRawTag(24);
            output.WriteUInt64(Timestamp);
          }
          if (Datatype != 0) {
            output.WriteRawTag(32);
            output.WriteUInt32(Datatype);
          }
          if (IsHistorical != false) {
            output.WriteRawTag(40);
            output.WriteBool(IsHistorical);
          }
          if (IsTransient != false) {
            output.WriteRawTag(48);
            output.WriteBool(IsTransient);
          }
          if (IsNull != false) {
            output.WriteRawTag(56);
            output.WriteBool(IsNull);
          }
          if (metadata_ != null) {
            output.WriteRawTag(66);
            output.WriteMessage(Metadata);
          }
          if (properties_ != null) {
            output.WriteRawTag(74);
            output.WriteMessage(Properties);
          }
          if (HasIntValue) {
            output.WriteRawTag(80);
            output.WriteUInt32(IntValue);
          }
          if (HasLongValue) {
            output.WriteRawTag(88);
            output.WriteUInt64(LongValue);
          }
          if (HasFloatValue) {
            output.WriteRawTag(101);
            output.WriteFloat(FloatValue);
          }
          if (HasDoubleValue) {
            output.WriteRawTag(105);
            output.WriteDouble(DoubleValue);
          }
          if (HasBooleanValue) {
            output.WriteRawTag(112);
            output.WriteBool(BooleanValue);
          }
          if (HasStringValue) {
            output.WriteRawTag(122);
            output.WriteString(StringValue);
          }
          if (HasBytesValue) {
            output.WriteRawTag(130, 1);
            output.WriteBytes(BytesValue);
          }
          if (valueCase_ == ValueOneofCase.DatasetValue) {
            output.WriteRawTag(138, 1);
            output.WriteMessage(DatasetValue);
          }
          if (valueCase_ == ValueOneofCase.TemplateValue) {
            output.WriteRawTag(146, 1);
            output.WriteMessage(TemplateValue);
          }
          if (valueCase_ == ValueOneofCase.ExtensionValue) {
            output.WriteRawTag(154, 1);
            output.WriteMessage(ExtensionValue);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }
        #endif

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          if (Name.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
          }
          if (Alias != 0UL) {
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Alias);
          }
          if (Timestamp != 0UL) {
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Timestamp);
          }
          if (Datatype != 0) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Datatype);
          }
          if (IsHistorical != false) {
            size += 1 + 1;
          }
          if (IsTransient != false) {
            size += 1 + 1;
          }
          if (IsNull != false) {
            size += 1 + 1;
          }
          if (metadata_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Metadata);
          }
          if (properties_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Properties);
          }
          if (HasIntValue) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(IntValue);
          }
          if (HasLongValue) {
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(LongValue);
          }
          if (HasFloatValue) {
            size += 1 + 4;
          }
          if (HasDoubleValue) {
            size += 1 + 8;
          }
          if (HasBooleanValue) {
            size += 1 + 1;
          }
          if (HasStringValue) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(StringValue);
          }
          if (HasBytesValue) {
            size += 2 + pb::CodedOutputStream.ComputeBytesSize(BytesValue);
          }
          if (valueCase_ == ValueOneofCase.DatasetValue) {
            size += 2 + pb::CodedOutputStream.ComputeMessageSize(DatasetValue);
          }
          if (valueCase_ == ValueOneofCase.TemplateValue) {
            size += 2 + pb::CodedOutputStream.ComputeMessageSize(TemplateValue);
          }
          if (valueCase_ == ValueOneofCase.ExtensionValue) {
            size += 2 + pb::CodedOutputStream.ComputeMessageSize(ExtensionValue);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(Metric other) {
          if (other == null) {
            return;
          }
          if (other.Name.Length != 0) {
            Name = other.Name;
          }
          if (other.Alias != 0UL) {
            Alias = other.Alias;
          }
          if (other.Timestamp != 0UL) {
            Timestamp = other.Timestamp;
          }
          if (other.Datatype != 0) {
            Datatype = other.Datatype;
          }
          if (other.IsHistorical != false) {
            IsHistorical = other.IsHistorical;
          }
          if (other.IsTransient != false) {
            IsTransient = other.IsTransient;
          }
          if (other.IsNull != false) {
            IsNull = other.IsNull;
          }
          if (other.metadata_ != null) {
            if (metadata_ == null) {
              Metadata = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.MetaData();
            }
            Metadata.MergeFrom(other.Metadata);
          }
          if (other.properties_ != null) {
            if (properties_ == null) {
              Properties = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet();
            }
            Properties.MergeFrom(other.Properties);
          }
          switch (other.ValueCase) {
            case ValueOneofCase.IntValue:
              IntValue = other.IntValue;
              break;
            case ValueOneofCase.LongValue:
              LongValue = other.LongValue;
              break;
            case ValueOneofCase.FloatValue:
              FloatValue = other.FloatValue;
              break;
            case ValueOneofCase.DoubleValue:
              DoubleValue = other.DoubleValue;
              break;
            case ValueOneofCase.BooleanValue:
              BooleanValue = other.BooleanValue;
              break;
            case ValueOneofCase.StringValue:
              StringValue = other.StringValue;
              break;
            case ValueOneofCase.BytesValue:
              BytesValue = other.BytesValue;
              break;
            case ValueOneofCase.DatasetValue:
              if (DatasetValue == null) {
                DatasetValue = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet();
              }
              DatasetValue.MergeFrom(other.DatasetValue);
              break;
            case ValueOneofCase.TemplateValue:
              if (TemplateValue == null) {
                TemplateValue = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template();
              }
              TemplateValue.MergeFrom(other.TemplateValue);
              break;
            case ValueOneofCase.ExtensionValue:
              if (ExtensionValue == null) {
                ExtensionValue = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Types.MetricValueExtension();
              }
              ExtensionValue.MergeFrom(other.ExtensionValue);
              break;
          }

          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
          input.ReadRawMessage(this);
        #else
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 10: {
                Name = input.ReadString();
                break;
              }
              case 16: {
                Alias = input.ReadUInt64();
                break;
              }
              case 24: {
                Timestamp = input.ReadUInt64();
                break;
              }
              case 32: {
                Datatype = input.ReadUInt32();
                break;
              }
              case 40: {
                IsHistorical = input.ReadBool();
                break;
              }
              case 48: {
                IsTransient = input.ReadBool();
                break;
              }
              case 56: {
                IsNull = input.ReadBool();
                break;
              }
              case 66: {
                if (metadata_ == null) {
                  Metadata = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.MetaData();
                }
                input.ReadMessage(Metadata);
                break;
              }
              case 74: {
                if (properties_ == null) {
                  Properties = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet();
                }
                input.ReadMessage(Properties);
                break;
              }
              case 80: {
                IntValue = input.ReadUInt32();
                break;
              }
              case 88: {
                LongValue = input.ReadUInt64();
                break;
              }
              case 101: {
                FloatValue = input.ReadFloat();
                break;
              }
              case 105: {
                DoubleValue = input.ReadDouble();
                break;
              }
              case 112: {
                BooleanValue = input.ReadBool();
                break;
              }
              case 122: {
                StringValue = input.ReadString();
                break;
              }
              case 130: {
                BytesValue = input.ReadBytes();
                break;
              }
              case 138: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet();
                if (valueCase_ == ValueOneofCase.DatasetValue) {
                  subBuilder.MergeFrom(DatasetValue);
                }
                input.ReadMessage(subBuilder);
                DatasetValue = subBuilder;
                break;
              }
              case 146: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template();
                if (valueCase_ == ValueOneofCase.TemplateValue) {
                  subBuilder.MergeFrom(TemplateValue);
                }
                input.ReadMessage(subBuilder);
                TemplateValue = subBuilder;
                break;
              }
              case 154: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Types.MetricValueExtension subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Types.MetricValueExtension();
                if (valueCase_ == ValueOneofCase.ExtensionValue) {
                  subBuilder.MergeFrom(ExtensionValue);
                }
                input.ReadMessage(subBuilder);
                ExtensionValue = subBuilder;
                break;
              }
            }
          }
        #endif
        }

        #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 10: {
                Name = input.ReadString();
                break;
              }
              case 16: {
                Alias = input.ReadUInt64();
                break;
              }
              case 24: {
                Timestamp = input.ReadUInt64();
                break;
              }
              case 32: {
                Datatype = input.ReadUInt32();
                break;
              }
              case 40: {
                IsHistorical = input.ReadBool();
                break;
              }
              case 48: {
                IsTransient = input.ReadBool();
                break;
              }
              case 56: {
                IsNull = input.ReadBool();
                break;
              }
              case 66: {
                if (metadata_ == null) {
                  Metadata = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.MetaData();
                }
                input.ReadMessage(Metadata);
                break;
              }
              case 74: {
                if (properties_ == null) {
                  Properties = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.PropertySet();
                }
                input.ReadMessage(Properties);
                break;
              }
              case 80: {
                IntValue = input.ReadUInt32();
                break;
              }
              case 88: {
                LongValue = input.ReadUInt64();
                break;
              }
              case 101: {
                FloatValue = input.ReadFloat();
                break;
              }
              case 105: {
                DoubleValue = input.ReadDouble();
                break;
              }
              case 112: {
                BooleanValue = input.ReadBool();
                break;
              }
              case 122: {
                StringValue = input.ReadString();
                break;
              }
              case 130: {
                BytesValue = input.ReadBytes();
                break;
              }
              case 138: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet();
                if (valueCase_ == ValueOneofCase.DatasetValue) {
                  subBuilder.MergeFrom(DatasetValue);
                }
                input.ReadMessage(subBuilder);
                DatasetValue = subBuilder;
                break;
              }
              case 146: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Template();
                if (valueCase_ == ValueOneofCase.TemplateValue) {
                  subBuilder.MergeFrom(TemplateValue);
                }
                input.ReadMessage(subBuilder);
                TemplateValue = subBuilder;
                break;
              }
              case 154: {
                global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Types.MetricValueExtension subBuilder = new global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Types.MetricValueExtension();
                if (valueCase_ == ValueOneofCase.ExtensionValue) {
                  subBuilder.MergeFrom(ExtensionValue);
                }
                input.ReadMessage(subBuilder);
                ExtensionValue = subBuilder;
                break;
              }
            }
          }
        }
        #endif

        #region Nested types
        /// <summary>Container for nested types declared in the Metric message type.</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static partial class Types {
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed partial class MetricValueExtension : pb::IMessage<MetricValueExtension>
          #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              , pb::IBufferMessage
          #endif
          {
            private static readonly pb::MessageParser<MetricValueExtension> _parser = new pb::MessageParser<MetricValueExtension>(() => new MetricValueExtension());
            private pb::UnknownFieldSet _unknownFields;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pb::MessageParser<MetricValueExtension> Parser { get { return _parser; } }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public static pbr::MessageDescriptor Descriptor {
              get { return global::Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric.Descriptor.NestedTypes[0]; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public MetricValueExtension() {
              OnConstruction();
            }

            partial void OnConstruction();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public MetricValueExtension(MetricValueExtension other) : this() {
              details_ = other.details_.Clone();
              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public MetricValueExtension Clone() {
              return new MetricValueExtension(this);
            }

            /// <summary>Field number for the "details" field.</summary>
            public const int DetailsFieldNumber = 1;
            private static readonly pb::FieldCodec<global::Google.Protobuf.WellKnownTypes.Any> _repeated_details_codec
                = pb::FieldCodec.ForMessage(10, global::Google.Protobuf.WellKnownTypes.Any.Parser);
            private readonly pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> details_ = new pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any>();
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public pbc::RepeatedField<global::Google.Protobuf.WellKnownTypes.Any> Details {
              get { return details_; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override bool Equals(object other) {
              return Equals(other as MetricValueExtension);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public bool Equals(MetricValueExtension other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              if(!details_.Equals(other.details_)) return false;
              return Equals(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override int GetHashCode() {
              int hash = 1;
              hash ^= details_.GetHashCode();
              if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
              }
              return hash;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public override string ToString() {
              return pb::JsonFormatter.ToDiagnosticString(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void WriteTo(pb::CodedOutputStream output) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              output.WriteRawMessage(this);
            #else
              details_.WriteTo(output, _repeated_details_codec);
              if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
              details_.WriteTo(ref output, _repeated_details_codec);
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }
            #endif

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public int CalculateSize() {
              int size = 0;
              size += details_.CalculateSize(_repeated_details_codec);
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(MetricValueExtension other) {
              if (other == null) {
                return;
              }
              details_.Add(other.details_);
              _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            public void MergeFrom(pb::CodedInputStream input) {
            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
              input.ReadRawMessage(this);
            #else
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                    break;
                  case 10: {
                    details_.AddEntriesFrom(input, _repeated_details_codec);
                    break;
                  }
                }
              }
            #endif
            }

            #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
            void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
              uint tag;
              while ((tag = input.ReadTag()) != 0) {
              if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
              }
              switch(tag) {
                  default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                  case 10: {
                    details_.AddEntriesFrom(ref input, _repeated_details_codec);
                    break;
                  }
                }
              }
            }
            #endif

          }

        }
        #endregion

      }

    }
    #endregion

  }

  #endregion

}

#endregion Designer generated code
