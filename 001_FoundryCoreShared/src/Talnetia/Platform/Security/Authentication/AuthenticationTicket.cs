using System;
using System.Runtime.Serialization;

namespace Talnetia.Platform.Security.Authentication
{
    /// <summary>
    /// The client authentication ticket
    /// </summary>
    [DataContract]
    public class AuthenticationTicket
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationTicket"/> class.
        /// </summary>
        public AuthenticationTicket()
        { }
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationTicket"/> class using values from another.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException</exception>
        public AuthenticationTicket(AuthenticationTicket entity)
        {
            // The copy gets a new UniqueId from the initializer rather than the source's, so it is
            // never equal to the source.
            if (entity == null) throw new ArgumentNullException("entity");
            ClientInstanceId = entity.ClientInstanceId;
            UserId = entity.UserId;
            UserPasswordHash = entity.UserPasswordHash;
            SessionId = entity.SessionId;
            AuthenticationMessage = entity.AuthenticationMessage;
            ImpersonatedTenantId = entity.ImpersonatedTenantId;
        }
        /// <summary>
        /// A unique id assigned to this ticket
        /// </summary>
        /// <value>The unique id.</value>
        [DataMember]
        public Guid UniqueId { get; set; } = Guid.NewGuid();
        /// <summary>
        /// The unique identifier for the instance of the client that is connecting
        /// </summary>
        /// <value>The client instance id.</value>
        [DataMember]
        public Guid ClientInstanceId { get; set; }
        /// <summary>
        /// The id of the user in the database that is connecting
        /// </summary>
        /// <value>The user id.</value>
        [DataMember]
        public Guid UserId { get; set; }
        /// <summary>
        /// The user password hashed
        /// </summary>
        /// <value>The user password hash.</value>
        [DataMember]
        public string UserPasswordHash { get; set; }
        /// <summary>
        /// The unique id for the session
        /// </summary>
        /// <value>The session id.</value>
        [DataMember]
        public Guid SessionId { get; set; }
        /// <summary>
        /// Proof that the client is able to connect via asymmetric encryption
        /// </summary>
        /// <value>The authentication message.</value>
        [DataMember]
        public String AuthenticationMessage { get; set; }

        /// <summary>
        /// Tenant on which the logged in user want's to impersonate
        /// </summary>
        /// <value>The impersonated tenant id.</value>
        [DataMember]
        public string ImpersonatedTenantId { get; set; }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var item = obj as AuthenticationTicket;
            // Only UniqueId is compared; all other fields are ignored.
            return item != null && item.UniqueId.Equals(UniqueId);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }


        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // UserPasswordHash is left out on purpose so the text can go to logs; keep it out when
            // adding fields.
            return string.Format("UniqueId: {0}\r\nClientInstanceId: {1}\r\nUserId: {2}\r\nSessionId: {3}\r\n" +
                "AuthenticationMessage: {4}\r\nImpersonatedTenantId: {5}\r\nUserPasswordHash: (hidden by security reasons)", 
                UniqueId, ClientInstanceId, UserId, SessionId, AuthenticationMessage, ImpersonatedTenantId);
        }
    }
}
